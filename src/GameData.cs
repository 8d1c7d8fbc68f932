/// <summary>
/// Session-wide game state.
/// </summary>
public class GameData
{
    private static GameData m_instance;

    public static GameData instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameData();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// True inside the cooking modules, false at home: whether the steps may show interstitials.
    /// </summary>
    public bool isShowAd;
}
