using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using Match3;

/// <summary>
/// The match-3 rounds played since the game started, and what they add up to; Meg comments on each
/// new round once.
/// </summary>
public class Match3ResultTracker : BaseManager<Match3ResultTracker>
{
    public enum Match3Performance
    {
        None,
        Win,
        Lose,
        LosesInRow
    }

    /// <summary>
    /// Losses in a row from which the rounds count as LosesInRow.
    /// </summary>
    private const int LosesInRowCount = 2;

    public bool megCommented = true;

    private readonly List<Match3Result> _results = new List<Match3Result>();

    public void OnMatch3End(bool isWin, int remainingMoves, int moveLimit)
    {
        _results.Add(new Match3Result
        {
            sessionIndex = _results.Count,
            isWin = isWin,
            remainingMoves = remainingMoves,
            moveLimit = moveLimit
        });
        megCommented = false;
    }

    public List<Match3Result> GetSessionResults()
    {
        return _results;
    }

    /// <summary>
    /// LosesInRow after that many losses in a row, else the last round's result; a win counts only
    /// when includeWin, and no round gives None.
    /// </summary>
    public Match3Performance GetPerformanceConclusion(bool includeWin)
    {
        if (_results.Count == 0)
        {
            return Match3Performance.None;
        }

        if (_results.Count >= LosesInRowCount && _results.Skip(_results.Count - LosesInRowCount).All(r => !r.isWin))
        {
            return Match3Performance.LosesInRow;
        }

        if (_results.Last().isWin)
        {
            return includeWin ? Match3Performance.Win : Match3Performance.None;
        }

        return Match3Performance.Lose;
    }
}
