/*
 * Shows a recipe checklist popup in which each child of ingredientsGroup is a row named after an
 * ingredient. CreateMenu loads the prefab once into a static cache, instantiates it under the root
 * Canvas and returns its MenuLayer. The caller then passes Init the ingredient names to show, in
 * display order. As ingredients are used, MakeFinish and ResetFinish look each row up by name in
 * the dictionary Init built and toggle its child named "right". Closing goes through the UIEffect
 * component's Disappear.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuLayer : MonoBehaviour
{
    /// <summary>
    /// Each constant equals its own field name and must match a child GameObject name under
    /// ingredientsGroup for Init to find that row.
    /// </summary>
    public static string blueberries500g = "blueberries500g";
    public static string breadsx3 = "breadsx3";
    public static string butter40g = "butter40g";
    public static string candies30g = "candies30g";
    public static string candies50g = "candies50g";
    public static string caramel100ml = "caramel100ml";
    public static string cheese30g = "cheese30g";
    public static string cornsx3 = "cornsx3";
    public static string eggsx2 = "eggsx2";
    public static string flour300g = "flour300g";
    public static string fruits30g = "fruits30g";
    public static string fruits50g = "fruits50g";
    public static string grapes500g = "grapes500g";
    public static string heavycream100ml = "heavycream100ml";
    public static string hotdogsx3 = "hotdogsx3";
    public static string icingsugar20g = "icingsugar20g";
    public static string meats50g = "meats50g";
    public static string milk100ml = "milk100ml";
    public static string oliveoil30ml = "oliveoil30ml";
    public static string peanutbutter30g = "peanutbutter30g";
    public static string peanutbuttercupx3 = "peanutbuttercupx3";
    public static string pitaya500g = "pitaya500g";
    public static string powderfoodcoloring30g = "powderfoodcoloring30g";
    public static string salt5g = "salt5g";
    public static string salt10g = "salt10g";
    public static string sauces30ml = "sauces30ml";
    public static string sprincles20g = "sprincles20g";
    public static string sprincles30g = "sprincles30g";
    public static string sugar10g = "sugar10g";
    public static string syrup10g = "syrup10g";
    public static string syrup20g = "syrup20g";
    public static string veggies50g = "veggies50g";
    public static string water300ml = "water300ml";
    public static string water500ml = "water500ml";
    public static string whippedcream30g = "whippedcream30g";

    public Image bg;
    public Image btnClose;
    public Image root;

    public GameObject ingredientsGroup;

    /// <summary>
    /// Caches the loaded prefab, not an instance; because it is static, every CreateMenu call after
    /// the first reuses it.
    /// </summary>
    private static RectTransform m_layer;
    private bool btnClickEnable = true;

    /// <summary>
    /// Maps an ingredient name to its row; it is filled only by Init and read by MakeFinish and
    /// ResetFinish.
    /// </summary>
    Dictionary<string, GameObject> ingredientDict = new Dictionary<string, GameObject>();

    public static RectTransform MenuPopup
    {
        get
        {
            if (m_layer == null)
            {
                m_layer = Resources.Load<RectTransform>(AppConfigs.Product_Name + "/Prefab/MenuLayer");
            }
            return m_layer;
        }
    }

    protected void Start()
    {
        btnClose.gameObject.SetActive(true);
        MyEventTriggerListener.Get(btnClose.gameObject).OnClick += OnClickClose;
    }

    public void Init(List<string> nameList)
    {
        // Init can be called again: the dictionary is cleared, and every row is hidden with its
        // "right" child off before the new list is applied.
        ingredientDict.Clear();
        foreach (Transform item in ingredientsGroup.transform)
        {
            item.gameObject.SetActive(false);
            item.Find("right").gameObject.SetActive(false);
        }

        // For each name in order, the first row with that exact name is shown and moved to sibling
        // index i, so rows appear in list order. For example, ["salt5g", "eggsx2"] puts salt5g at
        // index 0 and eggsx2 at 1. A repeated name is skipped by the ContainsKey check, and a name
        // with no matching row shows nothing.
        for (int i = 0; i < nameList.Count; i++)
        {
            foreach (Transform item in ingredientsGroup.transform)
            {
                if (nameList[i] == item.gameObject.name && !ingredientDict.ContainsKey(nameList[i]))
                {
                    ingredientDict.Add(nameList[i], item.gameObject);
                    item.gameObject.SetActive(true);
                    item.Find("right").gameObject.SetActive(false);
                    item.SetSiblingIndex(i);
                    Debug.Log("初始化了这个项目：" + item.gameObject.name);
                    // The break ends the child enumeration right after SetSiblingIndex has
                    // reordered the children.
                    break;
                }
            }
        }
    }

    //返回bool,找到有 返回true
    public bool MakeFinish(string ingredientName)
    {
        GameObject row = null;
        // TryGetValue leaves row null for names Init did not add, so the method returns false with
        // no side effects.
        this.ingredientDict.TryGetValue(ingredientName, out row);
        if (row)
        {
            row.transform.Find("right").gameObject.SetActive(true);
            // Only a match fires EVENT_JUMP_MENU_BTN and the sound; calling it twice for the same
            // name fires both twice.
            Messenger.DispatchEvent("EVENT_JUMP_MENU_BTN");
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect, 1, 0, true);
            return true;
        }
        return false;
    }

    public bool ResetFinish(string ingredientName)
    {
        GameObject row = null;
        this.ingredientDict.TryGetValue(ingredientName, out row);
        if (row)
        {
            // Clears the mark without firing an event or playing a sound.
            row.transform.Find("right").gameObject.SetActive(false);
            return true;
        }
        return false;
    }

    public void OnClickClose(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Hides the popup through UIEffect with no sound and without changing btnClickEnable.
        base.gameObject.GetComponent<UIEffect>().Disappear();
    }

    //close
    private void Close()
    {
        btnClickEnable = false;
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup, 0.5f);
        base.gameObject.GetComponent<UIEffect>().Disappear();
    }

    //call
    public static MenuLayer CreateMenu()
    {
        RectTransform prefab = MenuLayer.MenuPopup;
        if (prefab)
        {
            RectTransform alert = (RectTransform)Object.Instantiate(prefab);
            // Requires a root-level GameObject named Canvas. The instance is parented with
            // worldPositionStays false, then reset to unit scale and the parent's origin.
            alert.SetParent(GameObject.Find("/Canvas").transform, false);
            alert.localScale = Vector3.one;
            alert.localPosition = Vector3.zero;
            return alert.GetComponent<MenuLayer>();
        }
        // Null when the prefab path does not load.
        return null;
    }
}
