using UnityEngine;

/// <summary>
/// Records the module (screen) the player is in, e.g. "food1.0_home", "food1.0_core_hotdog".
/// </summary>
public class ModuleManager
{
    private static ModuleManager m_instance;

    public static ModuleManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ModuleManager();
            }
            return m_instance;
        }
    }

    private string m_moduleId;

    public void EnterModule(string moduleId, bool flag = false)
    {
        m_moduleId = moduleId;
        Debug.Log("EnterModule " + moduleId);
    }
}
