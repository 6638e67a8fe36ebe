/// <summary>
/// One level's settings. LevelController.levels holds one entry a level, and the shared Instance
/// holds the entry being played.
/// </summary>
[System.Serializable]
public class LevelManager
{
    public static LevelManager Instance = new LevelManager();
    public LevelManager currentLevel;
    public PlayerPosition position;
    public int Time;
    public int LevelNumber;
}

public enum PlayerPosition { Position1, Position2, Position3, Position4, Position5, Position6, Position7, Position8, Position9, Position10 }
