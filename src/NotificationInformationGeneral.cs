using System;
using System.Collections.Generic;

/// <summary>
/// A local notification to show at ShowTime. It carries its own texts (title, body, ticker) when
/// made from name and text pairs; one known by NotificationId takes its texts from the
/// NotificationTexts data, variant NotificationIndex.
/// </summary>
public class NotificationInformationGeneral {

    public string Name;
    public Dictionary<string, string> Texts;
    public NotificationIds NotificationId;
    public int NotificationIndex;
    public DateTime ShowTime;

    public NotificationInformationGeneral() {}

    /// <summary>
    /// textPairs alternates names and texts: {"title", "...", "body", "..."}.
    /// </summary>
    public NotificationInformationGeneral(string name, string[] textPairs) {
        Name = name;
        Texts = new Dictionary<string, string>();
        for (int i = 0; i + 1 < textPairs.Length; i += 2) {
            Texts[textPairs[i]] = textPairs[i + 1];
        }
    }
}
