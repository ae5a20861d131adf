/*
 * Plain data record for one level as sent to and read from the level endpoints; the full
 * constructor sets every field except id, which keeps its default 0.
 */
using Match3;

public class Level {

    public int id;
    public int levelNo;
    public string owner;
    public string name;
    public string type;
    public string group;
    public int status;
    public string difficulty;
    public LevelData data;

    public Level(){}


    public Level(int levelNo, string owner, string name, string type, string group, int status, string difficulty, LevelData data) {
        this.levelNo = levelNo;
        this.owner = owner;
        this.name = name;
        this.type = type;
        this.group = group;
        this.status = status;
        this.difficulty = difficulty;
        this.data = data;
    }

}
