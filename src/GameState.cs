/// <summary>
/// Names six game phases, running from preGame through swipeReady and collapsing to postGame.
/// </summary>
public enum GameState {
	preGame,
	intro,
	swipeReady,
	collapsing,
	outro,
	postGame
}
