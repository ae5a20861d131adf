/*
 * Envelopes carrying one Level or a Level list in data.
 */
using System.Collections.Generic;
using cs;

public class LevelResponse : CommonResponse {

    public Level data;
}

public class LevelListResponse : CommonResponse {

    public List<Level> data;
}
