// Stand-in engine: blank placeholder assets, prefabs carrying the game's script of the same name with their serialized fields filled, and the scene table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Host
{
    internal static class Placeholders
    {
        // Scene name -> the scripts its root objects carry (a class not in the build is skipped).
        private static readonly Dictionary<string, string[]> s_Scenes = new Dictionary<string, string[]>
        {
            { "Main", new[] { "Scene0Manager" } },
            { "Loading", new[] { "LoadingMain" } },
            { "Loding", new[] { "LoadingMain" } },
            { "World", new[] { "WorldMain" } },
            { "Battle", new[] { "BattleMain" } },
            { "Movie", new[] { "MovieMain" } },
            { "FBMain", new[] { "FBMain" } },
        };

        // Prefab or child name -> the script it carries, where the two names differ (UI panels loaded
        // by UIPanelType name, prefabs held in fields, a button's helper script).
        private static readonly Dictionary<string, string> s_PrefabScripts = new Dictionary<string, string>
        {
            { "LevelPanel", "UILevelPanel" },
            { "CharPrefab", "CharSystemShowItem" },
            { "LvUpButton", "ButtonAutoSize" },
            { "WeekBattleButton", "LocalizeText" },
            { "DailyGird", "UGUI_ScrollRectEx" },
            { "WeeklyGird", "UGUI_ScrollRectEx" },
            { "GameEndPanel", "UIGameEndPanel" },
            { "CharacterSystemPanel", "CharacterSystemManager" },
            { "_BattlePlotDialogue", "UIDialogueUnit" },
            { "StartGamePlot", "PlotManager" },
            { "EquipWeaponPlot", "PlotManager" },
            { "ChangeNamePlot", "PlotManager" },
            { "GetHonghunPiecePlot", "PlotManager" },
            { "DivinationPlot", "PlotManager" },
            { "HummerPlot", "PlotManager" },
            { "CharStorePlot", "PlotManager" },
            { "SevenDayReward", "SevenDayRewardPanel" },
            { "OneRMBBuy", "OneRMBBuyPanel" },
            { "SixRMBBuy", "OneRMBBuyPanel" },
            { "SpeLoginReward", "SpeLoginRewardPanel" },
            { "SpecialBlockWrapper", "PuzzleSpecialBlock" },
        };

        // Child name -> the engine components it carries besides its script (a button's image).
        private static readonly Dictionary<string, Type[]> s_ChildComponents = new Dictionary<string, Type[]>
        {
            { "WeekBattleButton", new[] { typeof(UI.Image) } },
        };

        // "Script/child" -> the badge types of the panel that button opens: the child carries a NewMaskItem,
        // Single for one type, Multi for more (a menu button for the buttons it folds out). The menus
        // hold character, package, character store and notice, friend, wanted.
        private static readonly Dictionary<string, string> s_Badges = new Dictionary<string, string>
        {
            { "WorldMainPanel/ActiveButton", "Sign SevenDayReward DailyTask SpeLoginReward" },
            { "WorldMainPanel/StarQuestButton", "StarQuest" },
            { "WorldMainPanel/CallStoreButton", "FreeCall DivCanCallCard" },
            { "WorldMainPanel/WorldTreeButton", "WorldTree" },
            { "WorldMainPanel/WeekBattleButton", "WeekBattleCanPlay" },
            { "WorldMainPanel/SlotButton", "Slot" },
            { "WorldMainPanel/CharButtons0", "OnBattle CharLvUp NewEquip" },
            { "WorldMainPanel/CharButtons1", "CompoundItem" },
            { "WorldMainPanel/CharButtons2", "CharStore CharReward" },
            { "WorldMainPanel/CharMenuButton", "OnBattle CharLvUp NewEquip CompoundItem CharStore CharReward" },
            { "WorldMainPanel/InfoButtons0", "SystemNotice FriendNotice" },
            { "WorldMainPanel/InfoButtons2", "WantedCanPlay" },
            { "WorldMainPanel/InfoMenuButton", "SystemNotice FriendNotice WantedCanPlay" },
        };

        // Prefab name -> the prefabs it holds as children (the GameManager prefab holds the UI root).
        private static readonly Dictionary<string, string[]> s_PrefabChildren = new Dictionary<string, string[]>
        {
            { "GameManager", new[] { "GameUIManager" } },
        };

        private const int MaxDepth = 6;
        private static readonly Dictionary<string, Type> s_Scripts = new Dictionary<string, Type>();
        private static readonly Dictionary<(string, Type), Object> s_Assets = new Dictionary<(string, Type), Object>();

        internal static string StartScene
        {
            get { return s_Scenes.Keys.First(); }
        }

        /// <summary>
        /// Flags each cached placeholder and every object under it as destroyed directly, instead
        /// of queueing Destroy, so they compare equal to null at once. The cache is then emptied,
        /// so the next Asset call builds fresh ones.
        /// </summary>
        internal static void Clear()
        {
            foreach (Object asset in s_Assets.Values.Where(a => a != null))
            {
                GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
                foreach (GameObject g in go == null ? Enumerable.Empty<GameObject>() : Loop.Subtree(go))
                {
                    g.m_Destroyed = true;
                    g.m_Components.ForEach(c => c.m_Destroyed = true);
                }
                asset.m_Destroyed = true;
            }
            s_Assets.Clear();
        }

        internal static Type Script(string name)
        {
            if (!s_Scripts.TryGetValue(name, out Type type))
            {
                try
                {
                    Assembly.Load("Garvibex");
                }
                catch (System.IO.IOException)
                {
                }
                type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a != typeof(Object).Assembly)
                    .SelectMany(Types)
                    .FirstOrDefault(t => t.Name == name && !t.IsAbstract && !t.ContainsGenericParameters && typeof(MonoBehaviour).IsAssignableFrom(t));
                s_Scripts[name] = type;
            }
            return type;
        }

        private static IEnumerable<Type> Types(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// A scene here is built, not loaded. Each listed script whose class is found becomes a
        /// root object named after that script. An unlisted name logs the same error Unity gives
        /// for a scene missing from the build settings, and builds nothing.
        /// </summary>
        internal static void BuildScene(string name)
        {
            string[] scripts;
            if (!s_Scenes.TryGetValue(name, out scripts))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (string script in scripts)
            {
                Type type = Script(script);
                if (type != null)
                {
                    GameObject root = new GameObject(script);
                    // The root stays inactive while its script's fields are filled, and is
                    // switched on only after that.
                    root.m_ActiveSelf = false;
                    Fill(root.AddComponent(type), new List<Type> { type });
                    root.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Any path yields a placeholder, where Unity's loading gives null for a path with no
        /// asset. Results are cached per path and type, and a cached one that has been destroyed is
        /// rebuilt. Only the text after the last '/' names it, so "UI/LevelPanel" and "LevelPanel"
        /// build alike but are cached apart.
        /// </summary>
        internal static Object Asset(string path, Type type)
        {
            (string, Type) key = (path, type);
            if (s_Assets.TryGetValue(key, out Object cached) && cached != null)
            {
                return cached;
            }
            string n = path.Substring(path.LastIndexOf('/') + 1);
            Object asset;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(n, true);
                Type script = Script(s_PrefabScripts.TryGetValue(n, out string scriptName) ? scriptName : n);
                if (n.StartsWith("Sprite_"))
                {
                    // A sprite prefab shows its sprite through a SpriteRenderer.
                    prefab.AddComponent<SpriteRenderer>().sprite = (Sprite)Blank(typeof(Sprite), n.Substring(7));
                }
                if (script != null)
                {
                    Fill(prefab.AddComponent(script), new List<Type> { script });
                }
                foreach (string c in s_PrefabChildren.TryGetValue(n, out string[] children) ? children : new string[0])
                {
                    GameObject child = new GameObject(c, true);
                    child.transform.SetParent(prefab.transform, false);
                    Fill(child.AddComponent(Script(c)), new List<Type> { Script(c) });
                }
                if (n.StartsWith("Image_") || n.StartsWith("Pre_Buff_") || n == "BlockBG" || n == "Pre_Belt" || n == "SpecialBlockWrapper")
                {
                    prefab.AddComponent<UnityEngine.UI.Image>();
                }
                else if (n.StartsWith("Ani_"))
                {
                    // A block's emotion animation.
                    prefab.AddComponent<Animator>();
                }
                if (n.StartsWith("Image_"))
                {
                    // A board envelope picture holds its flash, shield, boss-flash and item-flash overlays.
                    foreach (string c in new[] { "Flash", "Shield", "BossFlash", "ItemFlash" })
                    {
                        new GameObject(c, true).transform.SetParent(prefab.transform, false);
                    }
                }
                else if (n.StartsWith("PuzzleBlock") && n.EndsWith("Wrapper"))
                {
                    // A block shows its life countdown (a bomb's, a bat's).
                    GameObject cd = new GameObject("LifeCD", true);
                    cd.transform.SetParent(prefab.transform, false);
                    cd.AddComponent<UnityEngine.UI.Text>();
                }
                else if (n == "Pre_Belt")
                {
                    // A belt holds its scrolling arrows.
                    new GameObject("Arrows", true).transform.SetParent(prefab.transform, false);
                }
                // For a component type, the prefab's own component is returned, or else one is
                // added. An abstract type not already on the prefab gives null.
                asset = type == typeof(GameObject) ? prefab : prefab.GetComponent(type) ?? (type.IsAbstract ? null : prefab.AddComponent(type));
            }
            else
            {
                asset = Blank(type, n);
            }
            s_Assets[key] = asset;
            return asset;
        }

        private static Object Blank(Type type, string n)
        {
            Object blank = null;
            if (type == typeof(Sprite))
            {
                blank = Sprite.Create(new Texture2D(128, 128, TextureFormat.RGBA32, false), new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f), 100f);
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                blank = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            }
            else if (!type.IsAbstract && type != typeof(TextAsset) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                blank = (Object)Activator.CreateInstance(type, true);
            }
            if (blank != null)
            {
                blank.name = n;
            }
            return blank;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine")
                || (!t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System")));
        }

        // Prefab lists the game's code indexes up to a fixed count: "Script.field" (or, held by one
        // owner only, "Owner/Script.field") -> blank elements.
        private static readonly Dictionary<string, int> s_ListSizes = new Dictionary<string, int>
        {
            { "BattleTargetPanel.m_TargetObjList", 4 },
            { "BattleTargetPanel.m_TargetTop", 4 },
            { "CallTenPanel.m_Item", 10 },
            { "DivinationPanel.m_Cards", 3 },
            { "PuzzleProperManager.m_Items", 4 },
            { "SevenDayRewardPanel.m_RewardItem", 7 },
            { "SevenDayRewardItem.m_RewardItems", 2 },
            { "StorePanel/ToggleManager.m_Toggles", 3 },
            { "WorldMainPanel.m_CharButtons", 3 },
            { "WorldMainPanel.m_InfoButtons", 3 },
        };

        // Every null serialized field gets a blank value: "" for strings, empty lists and arrays, a new
        // [Serializable] object, and for UnityEngine.Object types a blank child (or blank asset).
        private static void Fill(Component c, List<Type> chain)
        {
            // Filling stops once the chain of scripts and serializable types nested into grows
            // past MaxDepth (six). This bounds prefabs whose fields lead on to further filled
            // children.
            if (c == null || chain.Count > MaxDepth)
            {
                return;
            }
            FillFields(c, c.gameObject, chain);
        }

        // A [Serializable] object's own UnityEngine.Object fields get blank children under a child
        // named after the field that holds it.
        private static void FillFields(object target, GameObject owner, List<Type> chain)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f))
                    {
                        continue;
                    }
                    object value = f.GetValue(target);
                    Type ft = f.FieldType;
                    string n = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name;
                    // A list sized only where one script holds it: "Owner/Script.field".
                    string owned = chain.Count > 1 ? chain[chain.Count - 2].Name + "/" : string.Empty;
                    // An empty list field whose "Script.field" or "Owner/Script.field" key is in
                    // s_ListSizes gets that many elements. For example,
                    // WorldMainPanel.m_CharButtons with engine-object elements gets three children
                    // named CharButtons0 to CharButtons2, whose names the s_Badges keys
                    // "WorldMainPanel/CharButtons0" and so on then match.
                    if (value is IList list && list.Count == 0 && ft.IsGenericType && (s_ListSizes.TryGetValue(t.Name + "." + f.Name, out int size) || s_ListSizes.TryGetValue(owned + t.Name + "." + f.Name, out size)))
                    {
                        Type et = ft.GetGenericArguments()[0];
                        for (int i = 0; i < size; i++)
                        {
                            if (typeof(Object).IsAssignableFrom(et))
                            {
                                list.Add(Child(owner, n + i, et, chain));
                                continue;
                            }
                            object element = Activator.CreateInstance(et);
                            GameObject holder = new GameObject(n + i, owner.IsAsset);
                            holder.transform.SetParent(owner.transform, false);
                            FillFields(element, holder, new List<Type>(chain) { et });
                            list.Add(element);
                        }
                        continue;
                    }
                    if (value != null && !(value is Object) && HoldsObjects(ft) && chain.Count <= MaxDepth)
                    {
                        GameObject holder = new GameObject(n, owner.IsAsset);
                        holder.transform.SetParent(owner.transform, false);
                        FillFields(value, holder, new List<Type>(chain) { ft });
                        continue;
                    }
                    if (value is Object o ? o != null : value != null)
                    {
                        continue;
                    }
                    if (ft == typeof(string))
                    {
                        value = string.Empty;
                    }
                    else if (ft.IsArray)
                    {
                        value = Array.CreateInstance(ft.GetElementType(), 0);
                    }
                    else if (typeof(Object).IsAssignableFrom(ft))
                    {
                        value = Child(owner, n, ft, chain);
                    }
                    else if (!ft.IsValueType && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(ft);
                        if (HoldsObjects(ft) && chain.Count <= MaxDepth)
                        {
                            GameObject holder = new GameObject(n, owner.IsAsset);
                            holder.transform.SetParent(owner.transform, false);
                            FillFields(value, holder, new List<Type>(chain) { ft });
                        }
                    }
                    f.SetValue(target, value);
                }
            }
        }

        private static void Badge(GameObject button, string[] types)
        {
            Component item = button.AddComponent(Script("NewMaskItem"));
            FieldInfo kind = item.GetType().GetField("m_Type");
            FieldInfo sign = item.GetType().GetField("m_SignType");
            IList multi = (IList)item.GetType().GetField("m_MultiType").GetValue(item);
            kind.SetValue(item, Enum.Parse(kind.FieldType, types.Length == 1 ? "Single" : "Multi"));
            sign.SetValue(item, Enum.Parse(sign.FieldType, types[0]));
            foreach (string t in types)
            {
                multi.Add(Enum.Parse(sign.FieldType, t));
            }
        }

        private static bool HoldsObjects(Type t)
        {
            return !t.IsValueType && !t.IsArray && !t.IsGenericType && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => IsSerialized(f) && typeof(Object).IsAssignableFrom(f.FieldType));
        }

        private static Object Child(GameObject parent, string n, Type type, List<Type> chain)
        {
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                return Blank(type, n);
            }
            Type script = type == typeof(GameObject) ? Script(s_PrefabScripts.TryGetValue(n, out string scriptName) ? scriptName : n) : type;
            if (type.IsAbstract)
            {
                return null;
            }
            if (script != null && chain.Contains(script))
            {
                // A field of a script an ancestor carries refers back to that ancestor (a page's owner panel).
                for (Transform p = parent.transform; p != null; p = p.parent)
                {
                    if (p.GetComponent(script) != null)
                    {
                        return p.GetComponent(script);
                    }
                }
                return null;
            }
            GameObject child = new GameObject(n, parent.IsAsset);
            child.transform.SetParent(parent.transform, false);
            foreach (Type t in s_ChildComponents.TryGetValue(n, out Type[] types) ? types : Type.EmptyTypes)
            {
                child.AddComponent(t);
            }
            Component c = script == null ? null : child.GetComponent(script) ?? child.AddComponent(script);
            if (c is MonoBehaviour && script.Assembly != typeof(Object).Assembly)
            {
                Fill(c, new List<Type>(chain) { script });
            }
            if (s_Badges.TryGetValue(chain[chain.Count - 1].Name + "/" + n, out string badges))
            {
                Badge(child, badges.Split(' '));
            }
            Type extra = type != typeof(GameObject) && s_PrefabScripts.TryGetValue(n, out string extraName) ? Script(extraName) : null;
            if (extra != null && extra != script)
            {
                Fill(child.AddComponent(extra), new List<Type>(chain) { extra });
            }
            return type == typeof(GameObject) ? child : (Object)c;
        }
    }
}
