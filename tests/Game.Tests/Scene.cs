using System;
using System.Collections.Generic;
using System.Reflection;
using Code.Actor;
using Com.Data.Database;
using Com.Game;
using Com.Game.Spell;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// What the scenes and prefabs hold, made in code for the tests: parts whose empty fields get
    /// children as their prefab holds them, pooled objects, and the game level entered as the level
    /// menu enters it.
    /// </summary>
    internal static class Scene
    {
        /// <summary>
        /// A part on an inactive object whose empty widget, panel and object fields get new children,
        /// as its prefab holds them; it wakes when woken.
        /// </summary>
        public static T Make<T>(string name, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.parent = parent;
            T c = go.AddComponent<T>();
            Wire(c, go.transform);
            return c;
        }

        /// <summary>A part of the given type, filled as Make fills it, awake under its own parent.</summary>
        public static Component Part(Type type)
        {
            GameObject go = new GameObject(type.Name);
            go.SetActive(false);
            go.transform.parent = new GameObject(type.Name + "Root").transform;
            Component part = go.AddComponent(type);
            Wire(part, go.transform);
            go.SetActive(true);
            return part;
        }

        /// <summary>Gives the empty serialized fields of a part (or of its data) new children under parent.</summary>
        public static T Wire<T>(T target, Transform parent)
        {
            for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    object value = f.GetValue(target);
                    if (f.FieldType.IsArray)
                    {
                        if (value == null || ((Array)value).Length == 0) f.SetValue(target, MakeArray(f.FieldType.GetElementType(), parent, f.Name));
                    }
                    else if (value == null || (value is UnityEngine.Object && !(UnityEngine.Object)value))
                    {
                        object part = MakePart(f.FieldType, parent, f.Name);
                        if (part != null) f.SetValue(target, part);
                    }
                }
            }
            return target;
        }

        static Array MakeArray(Type type, Transform parent, string name)
        {
            bool part = type == typeof(GameObject) || type == typeof(Transform) || typeof(UIWidget).IsAssignableFrom(type) || type == typeof(UIPanel);
            Array array = Array.CreateInstance(type, part || type.IsValueType ? 8 : 0);
            for (int i = 0; part && i < array.Length; i++) array.SetValue(MakePart(type, parent, name + i), i);
            return array;
        }

        static object MakePart(Type type, Transform parent, string name)
        {
            if (type == typeof(UIWidget)) type = typeof(UISprite);
            if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)) return null;
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            return go.AddComponent(type);
        }

        /// <summary>
        /// Puts count objects made by make into the pool the code spawns from.
        /// </summary>
        public static void Pool(string key, int count, Action<GameObject> make)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject go = new GameObject(key);
                make(go);
                PoolKit.ResPool(key).Return(go);
            }
        }

        /// <summary>
        /// Life bars and floor dust for count actors.
        /// </summary>
        public static void PoolActorParts(int count)
        {
            Pool("MenuElement/Game/Common/ActorLifeBar", count, go => go.AddComponent<LifeMenuUI>().SP_Sprite = go.AddComponent<UISprite>());
            Pool("MenuElement/Game/Common/TowerDust", count, go =>
            {
                TowerDustController dust = go.AddComponent<TowerDustController>();
                dust.cacheGameObject = go;
                dust.sprite = go.AddComponent<UISprite>();
            });
        }

        /// <summary>What the spells of a level reach: the UI camera, the target selector and the sky town above the floors.</summary>
        public static void SpellScene(BaseGame game)
        {
            GameObjectReference.IN.mainUICamera = Make<Camera>("UICamera");
            GameObjectReference.IN.mainUICamera.transform.position = new Vector3(0f, 0f, -10f);
            game.magicSingleSprite = Make<UISprite>("Selector");
            game.skyTown = Make<SkyTownActor>("SkyTown");
            game.skyTown.cacheCrystal = new List<SkyTownCrystal>();
            game.skyTown.transform.position = new Vector3(0f, 1.8f, 0f);
            game.skyTown.gameObject.SetActive(true);
        }

        static readonly MethodInfo SlotClick = typeof(NRuntimeMenuUI).GetMethod("OnSpellSlotClick", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>A tap on a slot of the level's spell bar.</summary>
        public static void Tap(NRunimeMenuSpellSlot slot)
        {
            SlotClick.Invoke(SingletonBehavirour.GetInstance<NRuntimeMenuUI>(), new object[] { slot.gameObject });
        }

        /// <summary>The finger on the slot drags the spell to the point and lets go there.</summary>
        public static BaseSpell Drag(NRunimeMenuSpellSlot slot, Vector3 to)
        {
            Vector3 screen = GameObjectReference.IN.mainUICamera.WorldToScreenPoint(to);
            EngineHost.SetTouches(new Touch() { position = screen, phase = TouchPhase.Moved });
            Tap(slot);
            EngineHost.Step();
            EngineHost.SetTouches();
            EngineHost.SetMouse(screen, false);
            EngineHost.Step();
            return slot.spell;
        }

        /// <summary>The frames that make up the given seconds.</summary>
        public static int Frames(float seconds)
        {
            return Mathf.CeilToInt(seconds / EngineHost.frameTime);
        }

        /// <summary>The persistent root with the shipped configs and its player, under the UI root.</summary>
        public static Player StartPlayer()
        {
            UIRoot root = new GameObject("UI Root (2D)").AddComponent<UIRoot>();
            new GameObject("Camera").transform.parent = root.transform;
            Singleton<GameManager>.IN.root = root;
            return Singleton<GameManager>.IN.player;
        }

        /// <summary>
        /// The persistent root loads the data and configs; the level is entered as the level menu
        /// does; the game scene holds the running game, the panels and the references the level
        /// reaches. The game's own frame stays off (each test steps the part it tests) unless the
        /// test gives the rest of the scene (scene, given the game and the hidden holder): then it runs.
        /// </summary>
        public static NormalGame EnterLevel(int level, Action<NormalGame, GameObject> scene = null)
        {
            NormalGame game = null;
            // The scene's library reads the shipped file on start, as in the config tests.
            DataLibrary.IN.Load();
            DataLibrary.IN.UpdateLocallization(0);
            new GameObject("GameManager").AddComponent<GameManager>();
            // The library lies under the persistent root, so the game scene still reads it.
            DataLibrary.IN.transform.parent = GameManager.IN.transform;
            EngineHost.AddLevel(BaseGame.GAME_LEVEL_NAME, () =>
            {
                UIPanelManager panels = new GameObject("UIPanelManager").AddComponent<UIPanelManager>();
                panels.AddPanel("Balloon");
                panels.AddPanel("Tower");
                GameObject hidden = new GameObject("SceneParts");
                hidden.SetActive(false);
                GameObjectReference reference = new GameObject("GameObjectReference").AddComponent<GameObjectReference>();
                reference.blackHoleHelper = hidden.AddComponent<BlackHoleHelper>();
                game = new GameObject("Game").AddComponent<NormalGame>();
                game.enabled = scene != null;
                game.skyTown = hidden.AddComponent<SkyTownActor>();
                game.worldBound = new Bounds(Vector3.zero, new Vector3(2f, 10f, 0f));
                if (scene != null)
                {
                    scene(game, hidden);
                }
            });
            GameLevelConfig config = GameManager.IN.gameLevelConfig.Find(c => c.level == level);
            BaseGame.EnterLevel(level, config.day == 0, config.weather);
            EngineHost.Step();
            // What the game's own Start does as the level starts, for the tests that keep it off:
            // not in play yet, no floor stack.
            GameProgress.Reset();
            Tower.baseTower = null;
            return game;
        }
    }
}
