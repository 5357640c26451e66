/// <summary>
/// Progress of a task: the value reached so far and the value needed.
/// </summary>
public class TaskInfo {
    public int currentValue;
    public int totalValue;

    public TaskInfo(int currentValue, int totalValue) {
        this.currentValue = currentValue;
        this.totalValue = totalValue;
    }
}
