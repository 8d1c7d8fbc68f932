using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    // What every module scene test needs: objects and sprites, the module scene as the host builds it,
    // its steps, taps and drags through the mouse, and the game UI's buttons and the menu's ticks.
    static class SceneKit
    {
        public static ModuleBase Ctrl;
        public static GameUIManager UI;
        public static MenuLayer Menu;

        public static GameObject Obj(string name, Transform parent, params Type[] types)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Type t in types)
            {
                go.AddComponent(t);
            }
            return go;
        }

        // A sprite at (x, y) that takes a url; size > 0 gives it a box collider of that size.
        public static GameObject Sprite(string name, Transform parent, float x = 0, float y = 0, float size = 0, params Type[] types)
        {
            GameObject go = Obj(name, parent, typeof(SpriteRenderer), typeof(DynamicAsset));
            go.transform.position = new Vector3(x, y, 0);
            if (size > 0)
            {
                go.AddComponent<BoxCollider2D>().size = Vector2.one * size;
            }
            foreach (Type t in types)
            {
                go.AddComponent(t);
            }
            return go;
        }

        // Game UI with its buttons hidden, menu, screen lock and the controller over Step0..Step<last> of
        // step1's namespace (Step0 a bare StepBase), under a root named after the controller.
        public static void Build(Type controller, Type step1, int last, params string[] buttons)
        {
            Transform canvas = Obj("Canvas", null, typeof(Canvas)).transform;
            GameObject ui = Obj("GameUI", canvas);
            foreach (string b in new[] { "Btn_Next", "Btn_Home", "Btn_Menu", "Btn_Shop", "Btn_Reset", "Btn_EatAgain" }.Concat(buttons))
            {
                Obj(b, ui.transform, typeof(Image)).SetActive(false);
            }
            UI = ui.AddComponent<GameUIManager>();
            Menu = MenuLayer.CreateMenu();
            GameObject root = Obj(controller.Name.Replace("Controller", ""), null);
            root.SetActive(false);
            Ctrl = (ModuleBase)root.AddComponent(controller);
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(ModuleBase).GetField("menuLayer", flags).SetValue(Ctrl, Menu);
            typeof(ModuleBase).GetField("ScreenLock", flags).SetValue(Ctrl, Obj("ScreenLock", canvas, typeof(Image)));
            for (int i = 0; i <= last; i++)
            {
                GameObject step = Obj("Step" + i, root.transform);
                step.SetActive(false);
                step.AddComponent(i == 0 ? typeof(StepBase) : step1.Assembly.GetType(step1.Namespace + ".Step" + i));
            }
            root.SetActive(true);
            Host.Frame();
        }

        public static T Step<T>() where T : StepBase
        {
            return Ctrl.transform.Find(typeof(T).Name).GetComponent<T>();
        }

        // Leaves Step0 for the step under test, as goStep does.
        public static void Go(StepBase step)
        {
            Ctrl.transform.Find("Step0").gameObject.SetActive(false);
            step.gameObject.SetActive(true);
            Host.Frame();
        }

        public static GameObject Find(GameObject root, string path)
        {
            return root.transform.Find(path).gameObject;
        }

        public static string Url(GameObject go, string child = null)
        {
            return (child == null ? go : go.transform.Find(child).gameObject).GetComponent<DynamicAsset>().url;
        }

        public static void Press(Vector3 world)
        {
            Host.MouseMove(Host.ScreenPoint(world));
            Host.MouseDown();
            Host.Frame();
        }

        public static void Release()
        {
            Host.MouseUp();
            Host.Frame();
        }

        public static void Tap(Vector3 world)
        {
            Press(world);
            Release();
        }

        public static void Tap(GameObject go)
        {
            Tap(go.transform.position);
        }

        // Presses on go, moves it onto the target and lets go.
        public static void Drag(GameObject go, GameObject target)
        {
            Press(go.transform.position);
            Host.MouseMove(Host.ScreenPoint(target.transform.position));
            Host.Frame(2);
            Release();
        }

        public static bool Shown(string button)
        {
            return UI.GetButton(button).activeSelf;
        }

        public static void Click(string button)
        {
            Host.Pointer(UI.GetButton(button), PointerEvent.Click);
        }

        public static bool Ticked(string row)
        {
            return Menu.ingredientsGroup.transform.Find(row + "/right").gameObject.activeSelf;
        }
    }
}
