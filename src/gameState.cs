/// <summary>
/// Names four game phases, in order from before the start to the end.
/// </summary>
public enum gameState {
    prestartGame,
    startingGame,
    gameStarted,
    endGame
}
