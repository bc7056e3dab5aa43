/// <summary>
/// GameFacade.gameState must be gaming for LevelManager.Slice to count a cut.
/// </summary>
public enum GameState
{
    menu,
    gaming
}
