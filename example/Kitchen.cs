/*
 * The engine's part of the example: it builds the kitchen scene in code, as the scene asset would
 * hold it, wakes the bootstrap and then the kitchen, and runs frames. Each station is built by its
 * own part of this class. A player's pointer and buttons are driven through the Rewired stand-in.
 */
using System;
using System.Collections.Generic;
using CS.GUI;
using CS.GUI.HoverWindow;
using Rewired;
using Sushi;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sushi.Example
{
    public partial class Kitchen
    {
        public const float FRAME_TIME = 1f / 60f;
        public const int INGREDIENT_AREA_LAYER = 8;

        private readonly List<Action> wiring = new List<Action>();

        public GameObject Root { get; private set; }
        public SushiBootstrap Bootstrap { get; private set; }
        public Camera Camera { get; private set; }
        public Player Player { get; private set; }

        /// <summary>
        /// Builds the scene inactive, wires it as scene loading would, then wakes the bootstrap
        /// and the kitchen; Start runs on the first frame. With a save file the kitchen loads it.
        /// </summary>
        public static Kitchen Build(string dataFolder = null, string saveFile = null)
        {
            EngineHost.SetLayerName(INGREDIENT_AREA_LAYER, "IngredientArea");
            var kitchen = new Kitchen();
            var bootstrapObject = new GameObject("Bootstrap");
            bootstrapObject.SetActive(false);
            kitchen.Bootstrap = bootstrapObject.AddComponent<SushiBootstrap>();
            if (dataFolder != null)
            {
                EngineHost.SetField(kitchen.Bootstrap, "dataFolder", dataFolder);
            }

            if (saveFile != null)
            {
                EngineHost.SetField(kitchen.Bootstrap, "saveFile", saveFile);
            }

            kitchen.Root = new GameObject("Kitchen");
            kitchen.Root.SetActive(false);
            kitchen.BuildCore();
            kitchen.BuildCuttingMachine();
            kitchen.BuildWasabiGrater();
            kitchen.BuildNigiriStand();
            kitchen.BuildCheckout();
            kitchen.BuildCustomers();
            kitchen.BuildDayPhases();
            kitchen.BuildDaySummary();
            kitchen.BuildBeltTrophies();
            kitchen.BuildTutorialStations();
            kitchen.wiring.ForEach(x => x());

            bootstrapObject.SetActive(true);
            kitchen.Root.SetActive(true);
            return kitchen;
        }

        // Each station is built by its own part of this class (Kitchen.<Station>.cs).
        partial void BuildCuttingMachine();
        partial void BuildWasabiGrater();
        partial void BuildNigiriStand();
        partial void BuildCheckout();
        partial void BuildCustomers();
        partial void BuildDayPhases();
        partial void BuildDaySummary();
        partial void BuildBeltTrophies();
        partial void BuildTutorialStations();

        private void BuildCore()
        {
            Camera = Add<Camera>("Main Camera", new Vector3(0f, 10f, 0f), collider: false);
            Camera.gameObject.tag = "MainCamera";
            Camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            Add<EventSystem>("EventSystem", Vector3.zero, collider: false);
            Player = Add<Player>("Player", new Vector3(0f, -100f, 0f), collider: false);
            Add<ActionsManager>("ActionsManager", Vector3.zero, collider: false);
            Add<ContextStrategyController>("ContextStrategies", Vector3.zero, collider: false);
            Add<PaintManager>("PaintManager", Vector3.zero, collider: false);

            var gui = Add<GUIKitchen>("GUIKitchen", Vector3.zero, collider: false);
            var cursor = Add<WorldSpaceVirtualCursor>("VirtualCursor", Vector3.zero, collider: false);
            gui.hoverWindow = Add<HoverWindow>("HoverWindow", Vector3.zero, collider: false);
            Wire(gui, "worldSpaceVirtualCursor", cursor);
        }

        /// <summary>
        /// A new object under the kitchen with the component, at a place on the counter; a box
        /// collider makes it something the pointer can hit.
        /// </summary>
        public T Add<T>(string name, Vector3 position, Transform parent = null, bool collider = true) where T : Component
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent != null ? parent : Root.transform, false);
            gameObject.transform.position = position;
            if (collider)
            {
                gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            }

            return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Sets a serialized field once the whole scene exists, as scene loading does before Awake.
        /// </summary>
        public void Wire(object target, string field, object value)
        {
            wiring.Add(() => EngineHost.SetField(target, field, value));
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                EngineHost.Step(FRAME_TIME);
            }
        }

        public void StepSeconds(float seconds) => Step(Mathf.CeilToInt(seconds / FRAME_TIME));

        public static Rewired.Player Device => ReInput.players.GetPlayer(0);

        public void PointAt(Component target)
        {
            Vector3 point = target.GetComponent<Collider>()?.bounds.center ?? target.transform.position;
            ReInput.controllers.Mouse.SetScreenPosition(Camera.WorldToScreenPoint(point));
        }

        /// <summary>
        /// A press and release of an action, a frame each, as a player's button press.
        /// </summary>
        public void Press(string action)
        {
            Device.SetButton(action, true);
            Step();
            Device.SetButton(action, false);
            Step();
        }

        public void Click(Component target)
        {
            PointAt(target);
            Press("LeftClick");
        }
    }
}
