public class AchievmentInfo {
    public string id;
    // Localisation term of the description.
    public string descriptionTerm;

    public AchievmentInfo(string id, string descriptionTerm) {
        this.id = id;
        this.descriptionTerm = descriptionTerm;
    }

    public string Description {
        // Looked up on each read, so it follows the current language.
        get { return I2.Loc.ScriptLocalization.Get(descriptionTerm); }
    }
}
