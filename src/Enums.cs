namespace DrameTec.Window
{
    /// <summary>
    /// Where a Dialog is placed when it opens. SCREEN_CENTER centres it in the visible page.
    /// </summary>
    public enum Positions
    {
        SCREEN_CENTER
    }

    /// <summary>
    /// The mode a Window opens in; the browser script gets the name in lower case.
    /// </summary>
    public enum InitialModes
    {
        NORMAL,
        MAXIMIZE
    }

    /// <summary>
    /// How a Window's content overflows: CSS overflow inline, iframe scrolling for a Url.
    /// </summary>
    public enum OverflowStyles
    {
        AUTO,
        HIDDEN,
        SCROLL
    }
}
