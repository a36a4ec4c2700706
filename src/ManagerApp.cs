/*
 * Where the app is: the menu screen shown (NONE while no screen is selected) or GAME while the game
 * scene runs. prevSceneID is the screen the chest view returns to. PanelsManager sets the screens,
 * PanelDoorGlobal sets GAME and NONE when it loads the game or the menu scene.
 */
public static class ManagerApp
{
	public static AppScene currentSceneID;
	public static AppScene prevSceneID;
}
