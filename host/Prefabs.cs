// The host's prefabs: what the game instantiates by resource path (areas, locators, characters, dialog, popups, effects) and the placeholder animator controllers, built with blank art.
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.localization.ui;
using com.calnero.puzzlecafe;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    /// <summary>
    /// Register builds each prefab from code and stores it under the resource path the game loads
    /// it by. The private builders below do the assembly, and the public helpers World, Label,
    /// Button, Character, CharacterController and Popup can also be called from outside this class.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// Each name becomes a hidden SkinnedMeshRenderer on every character, and they are handed
        /// to CharacterItemController in this order. The item numbers passed to Behaviour line up
        /// with that order: 0 for the phone states, 1 for Agenda, 2 for SitPlayTablet and 3 for
        /// DrinkCoffee. Reordering this array would therefore need those numbers changed to match.
        /// </summary>
        static readonly string[] Props = { "Phone", "Agenda", "Tablet", "Cup" };

        /// <summary>The speech balloon every character carries.</summary>
        public static GameObject Balloon;

        /// <summary>
        /// The balloon and the character controller are made first because the character builders
        /// capture them. Every character prefab therefore shares one balloon prefab and one
        /// controller instance. After the areas, animations, dialog and transition prefabs are
        /// registered, the popups are registered last.
        /// </summary>
        public static void Register()
        {
            // The balloon is kept both in the public field and in a local, so the lambdas below
            // capture the local.
            var balloon = Balloon = Asset(SpeechBalloon);
            var characters = CharacterController();
            // Panel ids follow the registration: Meg 1, Bruno 2, Kyle 3, Duck 4, the four
            // customers 5 to 8, and Janet 9.
            Resources.Register("Characters/MegFinal", Asset(() => Character("MegFinal", 1, characters, balloon, typeof(MegAI))));
            Resources.Register("Characters/Bruno", Asset(() => Character("Bruno", 2, characters, balloon, typeof(BrunoAI))));
            Resources.Register("Characters/Kyle", Asset(() => Character("Kyle", 3, characters, balloon, typeof(KyleAI))));
            Resources.Register("Characters/Duck", Asset(() =>
            {
                // Duck reuses KyleAI. Only its IdleCutsceneName member is changed, to "DuckIdle".
                var duck = Character("Duck", 4, characters, balloon, typeof(KyleAI));
                Set(duck.GetComponent<KyleAI>(), "IdleCutsceneName", "DuckIdle");
                return duck;
            }));
            // Janet keeps the chair-saving behaviour but, unlike the customers, gets no
            // CharacterPutDishOnSit.
            Resources.Register("Characters/Janet", Asset(() => Character("Janet", 9, characters, balloon, typeof(CutsceneCharacterAI), typeof(CharacterSaveChairOnSkinSelection))));
            // Since C# 5, a foreach iteration variable is fresh on each pass. Each lambda
            // therefore captures its own template and id, not the last pair.
            foreach (var (template, id) in new[] { ("CustomerAnn", 5), ("CustomerBob", 6), ("CustomerCleo", 7), ("CustomerDan", 8) })
                Resources.Register("Characters/" + template, Asset(() => Character(template, id, characters, balloon, typeof(CustomerAI), typeof(CharacterPutDishOnSit), typeof(CharacterSaveChairOnSkinSelection))));

            // Each area and its locators are separate prefabs, and the locators' path carries a
            // "_Locators" suffix.
            Resources.Register("Areas/Cafe", Asset(Cafe));
            Resources.Register("Areas/Cafe_Locators", Asset(CafeLocators));
            // Kitchen and Garden hold one item each, and each has one spot one unit off that item
            // in x and z. For example, the Stove is at (8,0,-6) and StoveFront is at (7,0,-5).
            Resources.Register("Areas/Kitchen", Asset(() => Area("Kitchen", a => Item(a, "Stove", new Vector3(8, 0, -6)))));
            Resources.Register("Areas/Kitchen_Locators", Asset(() => Locators("Kitchen", ("StoveFront", new Vector3(7, 0, -5)))));
            Resources.Register("Areas/Garden", Asset(() => Area("Garden", a => Item(a, "Bench", new Vector3(-14, 0, -8)))));
            Resources.Register("Areas/Garden_Locators", Asset(() => Locators("Garden", ("BenchFront", new Vector3(-13, 0, -7)))));

            // This controller is registered directly rather than through Asset, since it is not a
            // GameObject.
            var items = new RuntimeAnimatorController { name = "itemAnimController" };
            // "Empty" is the only looping state.
            items.AddState("Empty", 1f, loop: true);
            // Each clip's event is placed at 0.5, the same number as its length, so
            // AnimationCompleteEvent sits at the end of the clip.
            foreach (var clip in new[] { "TipAnimation", "AppearAnimation", "DisappearAnimation" })
                items.AddState(clip, 0.5f).Event(0.5f, "AnimationCompleteEvent");
            Resources.Register("Animations/MapItemAnimations/itemAnimController", items);
            Resources.Register("Animations/MapItemAnimations/Confetti", Asset(() =>
            {
                var root = new GameObject("Confetti");
                // The particle child carries DestroyAfterParticleEmitComplete, and the Confetti
                // root is left bare.
                World("Particles", root, Vector3.zero, typeof(DestroyAfterParticleEmitComplete));
                return root;
            }));

            Resources.Register("Dialog/DialogWindow", Asset(DialogWindow));
            // Each emotion is given the names of its own open and close states.
            Resources.Register("Dialog/Emotions/thinkBubble", Asset(() => Emotion("thinkBubble", "ThinkBubble_Open_Left", "ThinkBubble_Close")));
            Resources.Register("Dialog/Emotions/thinkMark", Asset(() => Emotion("thinkMark", "ThinkMark_Open", "ThinkMark_Close")));

            Resources.Register("Prefabs/TransitionEffect/SomeTimeLater", Asset(SomeTimeLater));
            Resources.Register("Prefabs/Tween/SomeTimeLaterTween", Asset(() =>
            {
                var tween = Node("SomeTimeLaterTween", null, typeof(Text), typeof(TextFadeInOutTweenComponent));
                // The tween component is pointed at the Text on its own node.
                tween.GetComponent<TextFadeInOutTweenComponent>().text = tween.GetComponent<Text>();
                return tween;
            }));
            Resources.Register("Prefabs/SkinSelection/SkinSelectionPanel", Asset(() =>
            {
                var panel = Node("SkinSelectionPanel", null);
                // The Choice button is given an empty label text.
                Button(panel, "Choice", "");
                Button(panel, "Confirm", "OK");
                return panel;
            }));
            Resources.Register("Prefabs/TaskIntroduce/TaskIntroducePopup", Asset(() =>
            {
                var popup = Node("TaskIntroducePopup", null, typeof(TaskIntroducePopup));
                var c = popup.GetComponent<TaskIntroducePopup>();
                // The popup's fields are taken from the nodes built for it, and OkButton gets the
                // Button component rather than its GameObject.
                c.TaskList = Label(popup, "Tasks", "");
                c.OkButton = Button(popup, "OkButton", "OK");
                return popup;
            }));
            Popups();
            Match3Scene.Popups();
        }

        /// <summary>
        /// Every GameObject prefab here is produced by passing its builder to Engine.BuildAsset.
        /// </summary>
        static GameObject Asset(Func<GameObject> build) => Engine.BuildAsset(build);

        /// <summary>A world object (no RectTransform) at a local position.</summary>
        public static GameObject World(string name, GameObject parent, Vector3 position, params Type[] components)
        {
            var go = new GameObject(name);
            // With worldPositionStays false, the position set next is relative to the parent. A
            // null parent leaves the object at the root.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = position;
            // Components are added in the order given.
            foreach (var c in components) go.AddComponent(c);
            return go;
        }

        public static Text Label(GameObject parent, string name, string text)
        {
            var label = Node(name, parent, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        public static Button Button(GameObject parent, string name, string text)
        {
            var button = Node(name, parent, typeof(Button)).GetComponent<Button>();
            // The text lives on a child named "Label". ConfirmationPopup reads it back with
            // GetComponentInChildren<Text>.
            Label(button.gameObject, "Label", text);
            return button;
        }

        // --- characters ---

        /// <summary>One controller for every character: idle, walking, sitting and the actions, each behaviour on its state.</summary>
        public static RuntimeAnimatorController CharacterController()
        {
            var c = new RuntimeAnimatorController { name = "Character" };
            // Both speed parameters start at 1.
            c.Parameters["WalkSpeed"] = 1f;
            c.Parameters["RunSpeed"] = 1f;
            // The number after each state name is its length. "loop: true" marks states that
            // repeat until a trigger moves them on.
            c.AddState("Idle", 2f, loop: true).Behaviour(Behaviour<IdleState>("Idle"));
            // Walk and Run share WalkState. That behaviour is created directly, so it gets no
            // enter parameter or required items. Both states return to Idle on "StopWalk".
            c.AddState("Walk", 1f, loop: true).Behaviour(ScriptableObject.CreateInstance<WalkState>()).To("Idle", "StopWalk");
            c.AddState("Run", 1f, loop: true).Behaviour(ScriptableObject.CreateInstance<WalkState>()).To("Idle", "StopWalk");
            // The three sit variation triggers are also the names of the states that return to
            // Sit.
            var sit = Behaviour<SitState>("Sit");
            sit.SitVariationTriggers = new List<string> { "SitEat", "SitHandRaise", "SitSpeak" };
            c.AddState("Sit", 2f, loop: true).Behaviour(sit);
            // The variations are one-shots that go back to Sit with no trigger named.
            foreach (var (state, behaviour) in new (string, GenericAnimationStateBehaviour)[]
            {
                ("SitEat", Behaviour<SitEatState>("SitEat")), ("SitHandRaise", Behaviour<SitHandRaiseState>("SitHandRaise")),
                ("SitSpeak", Behaviour<SitSpeakState>("SitSpeak")),
            })
                c.AddState(state, 2f).Behaviour(behaviour).To("Sit");
            // SitPlayTablet needs item 2, which is Tablet in Props. It stays seated, leaving to
            // Sit on "Stop".
            c.AddState("SitPlayTablet", 2f, loop: true).Behaviour(Behaviour<SitPlayTablet>("SitPlayTablet", 2)).To("Sit", "Stop");
            // These 17 one-shots each go back to Idle with no trigger named.
            var actions = new (string, GenericAnimationStateBehaviour)[]
            {
                ("Wave", Behaviour<WaveState>("Wave")), ("Cheer", Behaviour<CheerState>("Cheer")), ("Think", Behaviour<ThinkState>("Think")),
                ("Agenda", Behaviour<AgendaState>("Agenda", 1)), ("AgendaShort", Behaviour<AgendaShortState>("AgendaShort", 1)),
                ("CleanFloor", Behaviour<CleanFloorState>("CleanFloor")), ("DrinkCoffee", Behaviour<DrinkCoffeeState>("DrinkCoffee", 3)),
                ("FixGround", Behaviour<FixGroundState>("FixGround")), ("FixingGround", Behaviour<FixingGroundState>("FixingGround")),
                ("IdleVariation01", Behaviour<IdleVariation01State>("IdleVariation01")), ("LookCam", Behaviour<LookCamState>("LookCam")),
                ("Masculen", Behaviour<MasculenState>("Masculen")), ("PhoneCalling", Behaviour<PhoneCallingState>("PhoneCalling", 0)),
                ("Speak", Behaviour<SpeakState>("Speak")), ("SpeakLeaning", Behaviour<SpeakLeaningState>("SpeakLeaning")),
                ("SpeakLookCam", Behaviour<SpeakLookCamState>("SpeakLookCam")), ("SmithStand", Behaviour<SmithStandState>("SmithStand")),
            };
            foreach (var (state, behaviour) in actions) c.AddState(state, 1.5f).Behaviour(behaviour).To("Idle");
            // These five loop until "Stop" sends them to Idle.
            var loops = new (string, GenericAnimationStateBehaviour)[]
            {
                ("Clap", Behaviour<ClapState>("Clap")), ("ClapLeaning", Behaviour<ClapLeaningState>("ClapLeaning")),
                ("WorkGround", Behaviour<WorkGroundState>("WorkGround")), ("WorkStand", Behaviour<WorkStandState>("WorkStand")),
                ("PhoneSpeaking", Behaviour<PhoneSpeakingState>("PhoneSpeaking", 0)),
            };
            foreach (var (state, behaviour) in loops) c.AddState(state, 1f, loop: true).Behaviour(behaviour).To("Idle", "Stop");
            // PhoneCallThenSpeak is a one-shot that hands over to the looping PhoneSpeaking.
            // PhoneSpeaking then needs "Stop" to leave.
            c.AddState("PhoneCallThenSpeak", 1f).Behaviour(Behaviour<PhoneCallThenSpeakState>("PhoneCallThenSpeak", 0)).To("PhoneSpeaking");
            // Any state: walking and the actions start from wherever the character is.
            var entries = actions.Concat(loops).Select(a => a.Item1).Append("PhoneCallThenSpeak").ToList();
            // The list is copied first, so the loop walks a fixed snapshot of the states. Every
            // state gets 25 entries: Walk on "StartWalk", Run on "StartRun", and the 23 action,
            // loop and PhoneCallThenSpeak states, each triggered by its own name. Inserting at 0
            // puts these ahead of the state's own transitions, so Wave, for instance, also lists a
            // transition to itself.
            foreach (var s in c.States.ToList())
            {
                s.Transitions.InsertRange(0, new[] { ("Walk", "StartWalk"), ("Run", "StartRun") }.Concat(entries.Select(e => (e, e)))
                    .Select(t => new AnimatorTransition { Target = t.Item1, Trigger = t.Item2 }));
            }
            return c;
        }

        /// <summary>
        /// "enter" becomes the behaviour's EnterParameter. "items" become RequiredItems, so no
        /// items gives an empty list.
        /// </summary>
        static T Behaviour<T>(string enter, params int[] items) where T : GenericAnimationStateBehaviour
        {
            var b = ScriptableObject.CreateInstance<T>();
            b.EnterParameter = enter;
            b.RequiredItems = items.ToList();
            return b;
        }

        /// <summary>
        /// The prefab's root is the canvas, not the balloon. The balloon node carries the
        /// SpeechBalloon component, and that component's members are set by name to the tail,
        /// scaler, text, layout element and layout group built here.
        /// </summary>
        static GameObject SpeechBalloon()
        {
            var root = Node("SpeechBalloonCanvas", null, typeof(Canvas), typeof(CanvasScaler));
            var balloon = Node("Balloon", root, typeof(SpeechBalloon), typeof(VerticalLayoutGroup));
            var c = balloon.GetComponent<SpeechBalloon>();
            Set(c, "Tail", Node("Tail", balloon).transform);
            Set(c, "CanvasScaler", root.GetComponent<CanvasScaler>());
            var text = Label(balloon, "Text", "");
            Set(c, "Text", text);
            Set(c, "LayoutElementOfText", text.gameObject.AddComponent<LayoutElement>());
            Set(c, "SpeechBalloonLayoutGroup", balloon.GetComponent<VerticalLayoutGroup>());
            // The offset is two units up.
            Set(c, "PositionOffset", new Vector3(0, 2, 0));
            return root;
        }

        /// <summary>
        /// The character's parts are wired into CharacterControl and CharacterItemController by
        /// member name. The given behaviour types are added only after that wiring.
        /// </summary>
        public static GameObject Character(string name, int panelId, RuntimeAnimatorController controller, GameObject balloon, params Type[] behaviours)
        {
            var go = new GameObject(name, typeof(NavMeshAgent), typeof(Rigidbody), typeof(Animator), typeof(CharacterItemController));
            // A character of a scene with a context also animates in dialogs and is injected as it is made.
            var injected = behaviours.Any(typeof(CharacterAI).IsAssignableFrom);
            // This component is added before CharacterControl is wired. Without it, the lookup for
            // CharacterAnimateOnDialog below finds no component.
            if (injected) go.AddComponent<CharacterAnimateOnDialog>();
            go.GetComponent<Animator>().runtimeAnimatorController = controller;
            // The props are made children of this "Renderer" node, which is also handed to
            // CharacterControl as RendererRoot.
            var renderers = World("Renderer", go, Vector3.zero, typeof(SkinnedMeshRenderer));
            var items = Props.Select(p => World(p, renderers, Vector3.zero, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>()).ToList();
            // All props start disabled.
            items.ForEach(i => i.enabled = false);
            Set(go.GetComponent<CharacterItemController>(), "Items", items);
            var control = go.AddComponent<CharacterControl>();
            Set(control, "SpeechBalloonPrefab", balloon);
            // The sit point is placed at the character's own origin.
            control.SitPoint = World("SitPoint", go, Vector3.zero).transform;
            Set(control, "Animator", go.GetComponent<Animator>());
            Set(control, "Agent", go.GetComponent<NavMeshAgent>());
            Set(control, "RendererRoot", renderers);
            Set(control, "Rigidbody", go.GetComponent<Rigidbody>());
            Set(control, "CharacterItemController", go.GetComponent<CharacterItemController>());
            Set(control, "CharacterAnimateOnDialog", go.GetComponent<CharacterAnimateOnDialog>());
            control.CharacterPanelId = panelId;
            // Each behaviour is added to a character whose control is already wired.
            foreach (var b in behaviours) go.AddComponent(b);
            // Only Meg gets idle animations, and every name in the list is a one-shot action state
            // of the character controller. Click events are also switched on for Meg.
            if (go.GetComponent<MegAI>() is MegAI meg)
            {
                Set(meg, "IdleAnimations", new List<string> { "Wave", "Think", "Cheer", "DrinkCoffee", "LookCam", "IdleVariation01" });
                Set(meg, "ListenClickEvents", true);
            }
            // The injector is added last, after every other component is in place.
            if (injected) go.AddComponent<GameObjectInjector>();
            return go;
        }

        // --- areas ---

        static GameObject Area(string name, Action<GameObject> fill)
        {
            // The fill action adds the area's items under the new MapArea root.
            var area = new GameObject(name, typeof(MapArea));
            fill(area);
            return area;
        }

        /// <summary>An item: its skins under one visual controller, each skin a sprite visual with its collider and, when given, its seat or stand spots.</summary>
        static GameObject Item(GameObject area, string name, Vector3 position, float rotation = 0, int skins = 1, Action<GameObject> locators = null, string skinName = null)
        {
            // The rotation is in degrees around the vertical axis.
            var item = World(name, area, position, typeof(MapItem));
            item.transform.localRotation = Quaternion.Euler(0, rotation, 0);
            var visual = World("Visual", item, Vector3.zero, typeof(MapItemVisualController), typeof(MapItemSkinController));
            // Skins are numbered from 1, and a skins value below 1 makes none. For example,
            // skinName "Chair_Skin" with 2 skins gives Chair_Skin_1 and Chair_Skin_2, while the
            // default for Sofa with 3 skins gives Sofa_Skin_1 to Sofa_Skin_3.
            for (int i = 1; i <= skins; i++)
            {
                var skin = World((skinName ?? name + "_Skin") + "_" + i, visual, Vector3.zero, typeof(SpriteItemVisual), typeof(BoxCollider));
                // The collider is raised half a unit, so it sits on the floor rather than half
                // below it.
                skin.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
                // The sprite sits on a child that has the same name as its skin.
                World(skin.name, skin, Vector3.zero, typeof(SpriteRenderer));
                locators?.Invoke(skin);
                // Only the first skin starts active.
                skin.SetActive(i == 1);
            }
            return item;
        }

        /// <summary>
        /// The spots are placed relative to the skin, so they turn with the item. PreSit is 0.7
        /// ahead in z, Sit is at the origin, and Stand is 0.7 off in both x and z.
        /// </summary>
        static void Seat(GameObject skin) =>
            Group(skin, LocatorTypeDefinitions.LocatorGroupTypes.None, ("PreSit", typeof(ItemPreSitMapLocator), new Vector3(0, 0, 0.7f)),
                ("Sit", typeof(ItemSitMapLocator), Vector3.zero), ("Stand", typeof(ItemStandMapLocator), new Vector3(0.7f, 0, 0.7f)));

        static GameObject Group(GameObject parent, LocatorTypeDefinitions.LocatorGroupTypes type, params (string name, Type type, Vector3 position)[] locators)
        {
            // The group node is always named "Locators". Each spot is a child carrying its locator
            // type as a component.
            var group = World("Locators", parent, Vector3.zero, typeof(MapLocatorGroupComponent));
            group.GetComponent<MapLocatorGroupComponent>().GroupType = type;
            foreach (var l in locators) World(l.name, group, l.position, l.type);
            return group;
        }

        static void Table(GameObject area, string name, float z)
        {
            // Tables stand at x = -2, and only z varies.
            var table = Item(area, name, new Vector3(-2, 0, z));
            foreach (var x in new[] { -0.45f, 0.45f })
            {
                // The two dishes sit 0.45 to either side and 0.4 up. They are children of the item
                // itself, not of a skin.
                var dish = World("Dish", table, new Vector3(x, 0.4f, 0), typeof(BoxCollider), typeof(SpriteRenderer), typeof(ItemDishLocator));
                dish.GetComponent<BoxCollider>().size = Vector3.one * 0.3f;
            }
        }

        static GameObject Cafe() => Area("Cafe", cafe =>
        {
            var floor = Item(cafe, "RoomFloor", new Vector3(0, -0.1f, 0));
            // Passing true also reaches inactive skins. The colliders become one centred slab, 20
            // by 20 and 0.1 thick.
            foreach (var c in floor.GetComponentsInChildren<BoxCollider>(true)) { c.center = Vector3.zero; c.size = new Vector3(20, 0.1f, 20); }
            // The counter's single stand spot is one unit to its left.
            Item(cafe, "Counter", new Vector3(3, 0, -2), locators: skin => Group(skin, LocatorTypeDefinitions.LocatorGroupTypes.None, ("Stand", typeof(ItemStandMapLocator), new Vector3(-1, 0, 0))));
            Table(cafe, "TableA", -2);
            Table(cafe, "TableB", 2);
            // Each chair sits 0.8 to either side of its table's x of -2, at that table's z. Side 1
            // faces 90 degrees and side 2 faces 270. Each chair has two skins named from
            // "Chair_Skin", and each skin gets its own seat spots.
            foreach (var (chair, x, z, r) in new[] { ("ChairA1", -2.8f, -2f, 90f), ("ChairA2", -1.2f, -2f, 270f), ("ChairB1", -2.8f, 2f, 90f), ("ChairB2", -1.2f, 2f, 270f) })
                Item(cafe, chair, new Vector3(x, 0, z), r, 2, Seat, "Chair_Skin");
            // The sofa is turned 180 degrees, and each of its three skins gets its own seat spots.
            Item(cafe, "Sofa", new Vector3(2, 0, 3), 180, 3, Seat);
            Item(cafe, "NewFloorLamp", new Vector3(4, 0, 4));
        });

        /// <summary>An area's locators: its named spots on the map.</summary>
        static GameObject Locators(string area, params (string name, Vector3 position)[] locators)
        {
            // The root is named after its area, such as "Cafe_Locators". Each spot is a plain
            // MapLocator.
            var root = new GameObject(area + "_Locators", typeof(MapAreaLocatorController));
            foreach (var (name, position) in locators) World(name, root, position, typeof(MapLocator));
            return root;
        }

        static GameObject CafeLocators()
        {
            // The four plain spots come first. The walk and spawn groups are added under the same
            // root after them.
            var root = Locators("Cafe", ("Door", new Vector3(-4, 0, 4)), ("CounterFront", new Vector3(2, 0, -1)), ("Center", Vector3.zero), ("Window", new Vector3(3, 0, 1)));
            // Each call adds a named node at the position. Under it goes a group of the given type
            // holding one IdleWalkMapLocator at the node's origin. For example, "MegWalk1" at
            // (1,0,1) holds "MegWalk1Spot".
            void Walk(string name, LocatorTypeDefinitions.LocatorGroupTypes type, Vector3 position) =>
                Group(World(name, root, position), type, (name + "Spot", typeof(IdleWalkMapLocator), Vector3.zero));
            // Meg gets three walk spots, Bruno two, and the spawn group two.
            Walk("MegWalk1", LocatorTypeDefinitions.LocatorGroupTypes.AIMegWalkLocators, new Vector3(1, 0, 1));
            Walk("MegWalk2", LocatorTypeDefinitions.LocatorGroupTypes.AIMegWalkLocators, new Vector3(-1, 0, 0));
            Walk("MegWalk3", LocatorTypeDefinitions.LocatorGroupTypes.AIMegWalkLocators, new Vector3(0, 0, -3));
            Walk("BrunoWalk1", LocatorTypeDefinitions.LocatorGroupTypes.AIBrunoWalkLocators, new Vector3(2, 0, 0));
            Walk("BrunoWalk2", LocatorTypeDefinitions.LocatorGroupTypes.AIBrunoWalkLocators, new Vector3(1, 0, -3));
            Walk("Entrance", LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators, new Vector3(-5, 0, 5));
            Walk("Terrace", LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators, new Vector3(5, 0, 5));
            return root;
        }

        // --- dialog ---

        /// <summary>A speaker portrait's controller: disabled, entering and leaving on its side, and facing front or back.</summary>
        static RuntimeAnimatorController SpeakerController(string suffix)
        {
            // Only Disabled, Enter and Exit carry the suffix, while the facing states are shared
            // names. For "L1", Enter_CharacterL1 goes to IdleFront_Character and Exit_CharacterL1
            // goes back to Disabled_CharacterL1.
            var c = new RuntimeAnimatorController { name = "Speaker" + suffix };
            c.AddState("Disabled_Character" + suffix, 1f, loop: true);
            c.AddState("Enter_Character" + suffix, 0.3f).To("IdleFront_Character");
            c.AddState("Exit_Character" + suffix, 0.3f).To("Disabled_Character" + suffix);
            c.AddState("IdleFront_Character", 1f, loop: true);
            c.AddState("IdleBack_Character", 1f, loop: true);
            c.AddState("GetFront_Character", 0.2f).To("IdleFront_Character");
            c.AddState("GetBack_Character", 0.2f).To("IdleBack_Character");
            return c;
        }

        static AnimationControl Animated(GameObject go, RuntimeAnimatorController controller)
        {
            // The control and its Animator sit on the same object, and the control is returned
            // with its animator already set.
            var control = go.AddComponent<AnimationControl>();
            control.animator = go.AddComponent<Animator>();
            control.animator.runtimeAnimatorController = controller;
            return control;
        }

        static GameObject DialogWindow()
        {
            var root = Node("DialogWindow", null, typeof(DialogWindow));
            var w = root.GetComponent<DialogWindow>();
            // The speakers are parented under this CanvasGroup node, not under the root.
            w.Canvas = Node("Speakers", root, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            // There is one background, on the right side.
            w.RightBackground = Node("Background", root, typeof(SpeakerBackground)).GetComponent<SpeakerBackground>();
            w.RightBackground.side = Side.Right;
            w.RightBackground.image = Node("Image", w.RightBackground.gameObject, typeof(Image)).GetComponent<Image>();
            w.speakers = new List<SpeakerImage>();
            // The four speakers are listed left to right, so w.speakers holds Left, Leftin,
            // Rightin, Right. Each speaker's controller suffix, such as L1, names its Enter, Exit
            // and Disabled states.
            foreach (var (side, suffix) in new[] { (Side.Left, "L1"), (Side.Leftin, "L2"), (Side.Rightin, "R2"), (Side.Right, "R1") })
            {
                var speaker = Node("Speaker" + side, w.Canvas.gameObject, typeof(SpeakerImage)).GetComponent<SpeakerImage>();
                speaker.side = side;
                speaker.image = Node("Image", speaker.gameObject, typeof(Image)).GetComponent<Image>();
                speaker.phoneBlock = Node("PhoneBlock", speaker.gameObject);
                speaker.phoneImage = Node("PhoneImage", speaker.phoneBlock, typeof(Image)).GetComponent<Image>();
                // The phone image starts hidden with its block.
                speaker.phoneBlock.SetActive(false);
                speaker.EmotionLocater = Node("Emotion", speaker.gameObject);
                speaker.animator = Animated(speaker.gameObject, SpeakerController(suffix));
                var banner = Node("Name", speaker.gameObject, typeof(NameBanner));
                speaker.Name = banner.GetComponent<NameBanner>();
                // The name text is a Text label that also carries LocalizedLabelUI on the same
                // object.
                speaker.Name.text = Label(banner, "Text", "").gameObject.AddComponent<LocalizedLabelUI>();
                w.speakers.Add(speaker);
            }
            w.Speech = Node("Speech", root, typeof(DialogArea)).GetComponent<DialogArea>();
            w.Speech.text = Label(w.Speech.gameObject, "Text", "");
            w.BlockerUp = Node("BlockerUp", root, typeof(BlockerArea)).GetComponent<BlockerArea>();
            w.BlockerDown = Node("BlockerDown", root, typeof(BlockerArea)).GetComponent<BlockerArea>();
            w.DebugTitle = Node("DebugTitle", root, typeof(DialogDebugTitle)).GetComponent<DialogDebugTitle>();
            // The debug title's Text sits on its own node rather than on a child.
            w.DebugTitle.text = w.DebugTitle.gameObject.AddComponent<Text>();
            w.NextButton = Node("Next", root, typeof(NextElement)).GetComponent<NextElement>();
            w.SkipButton = Button(root, "Skip", "Skip");
            return root;
        }

        static GameObject Emotion(string name, string open, string close)
        {
            // Hidden and Shown loop. The open state leads to Shown, and the close state leads back
            // to Hidden.
            var c = new RuntimeAnimatorController { name = name };
            c.AddState("Hidden", 1f, loop: true);
            c.AddState(open, 0.3f).To("Shown");
            c.AddState("Shown", 1f, loop: true);
            c.AddState(close, 0.3f).To("Hidden");
            var go = Node(name, null, typeof(SpeakerEmotion));
            var e = go.GetComponent<SpeakerEmotion>();
            e.animator = Animated(go, c);
            e.Item = Node("Item", go, typeof(Image)).GetComponent<Image>();
            // Five sprites are requested, numbered 0 to 4, for example thinkBubble_0 to
            // thinkBubble_4.
            e.SpriteList = Enumerable.Range(0, 5).Select(i => Art<Sprite>(name + "_" + i)).ToList();
            return go;
        }

        static GameObject SomeTimeLater()
        {
            var root = new GameObject("SomeTimeLater");
            var canvas = Node("SomeTimeLaterCanvas", root, typeof(Canvas));
            var effect = Node("Effect", canvas, typeof(SomeTimeLaterTransEffect)).GetComponent<SomeTimeLaterTransEffect>();
            effect.mask = Node("Mask", effect.gameObject).transform;
            effect.textTweenContainer = Node("TextContainer", canvas).transform;
            // The text container starts inactive.
            effect.textTweenContainer.gameObject.SetActive(false);
            // The effect is given the prefab's outer root, which holds the canvas, to destroy.
            effect.toDestroy = root;
            return root;
        }

        // --- popups ---

        public static void Popup<T>(Action<GameObject, T> fill) where T : BasePopup
        {
            // The path and root name both come from the type name, so Popup<NameEnterPopup>
            // registers "Popups/NameEnterPopup". The fill action receives the root and its T
            // component to build the popup's parts and set its fields.
            Resources.Register("Popups/" + typeof(T).Name, Asset(() =>
            {
                var go = Node(typeof(T).Name, null, typeof(T));
                fill(go, go.GetComponent<T>());
                return go;
            }));
        }

        static void Popups()
        {
            Popup<NameEnterPopup>((go, p) =>
            {
                p.NameField = Node("NameField", go, typeof(InputField)).GetComponent<InputField>();
                p.OkButton = Button(go, "OkButton", "OK");
            });
            Popup<PetNameEnterPopup>((go, p) =>
            {
                p.NameField = Node("NameField", go, typeof(InputField)).GetComponent<InputField>();
                p.OkButton = Button(go, "OkButton", "OK");
            });
            Popup<TasksPopup>((go, p) =>
            {
                p.Stars = Label(go, "Stars", "");
                // The tab nodes are named with TasksPopup's own constants.
                p.TaskTabRoot = Node(TasksPopup.TaskTab, go);
                p.AssetTabRoot = Node(TasksPopup.AssetTab, go);
                // The row template is a Button with an empty label.
                p.RowTemplate = Button(go, "Row", "");
                p.CloseButton = Button(go, "CloseButton", "Close");
            });
            Popup<EpisodeCompletePopup>((go, p) =>
            {
                p.Title = Label(go, "Title", "");
                p.Rewards = Label(go, "Rewards", "");
                p.ClaimButton = Button(go, "ClaimButton", "Claim");
            });
            Popup<BoosterClaimPopup>((go, p) =>
            {
                p.BoosterName = Label(go, "Booster", "");
                p.ClaimButton = Button(go, "ClaimButton", "Claim");
            });
            Popup<LoadDataSelectionPopup>((go, p) =>
            {
                p.LocalLabel = Label(go, "Local", "");
                p.CloudLabel = Label(go, "Cloud", "");
                p.LocalButton = Button(go, "LocalButton", "Keep this device's");
                p.CloudButton = Button(go, "CloudButton", "Keep the cloud's");
            });
            Popup<IntroPopup>((go, p) =>
            {
                // This label is built but not assigned to any popup field.
                Label(go, "Text", "Welcome to the café!");
                p.CloseButton = Button(go, "CloseButton", "OK");
            });
            Popup<com.calnero.managers.cheatManager.CheatPopup>((go, p) =>
            {
                p.cheatRoot = Node("Cheats", go).transform;
                // Each template the cheat popup uses is its own asset built through Asset. The
                // component is then taken from the returned object.
                p.rowPrefab = Asset(() => Node("Cheat", null));
                p.labelPrefab = Asset(() => Node("Name", null, typeof(Text))).GetComponent<Text>();
                p.fieldPrefab = Asset(() =>
                {
                    var field = Node("Field", null, typeof(InputField)).GetComponent<InputField>();
                    // The input field's text component is a child Text node.
                    field.textComponent = Node("Text", field.gameObject, typeof(Text)).GetComponent<Text>();
                    return field.gameObject;
                }).GetComponent<InputField>();
                p.togglePrefab = Asset(() => Node("Toggle", null, typeof(Toggle))).GetComponent<Toggle>();
                p.dropdownPrefab = Asset(() => Node("Dropdown", null, typeof(Dropdown))).GetComponent<Dropdown>();
                // A null parent leaves the button at the root of its own asset.
                p.buttonPrefab = Asset(() => Button(null, "Button", "").gameObject).GetComponent<Button>();
                // The close button is not stored. Its click is bound persistently to the popup's
                // OnEscapePressed.
                Button(go, "CloseButton", "Close").onClick.AddPersistentListener(p, nameof(p.OnEscapePressed));
            });
            Popup<ConfirmationPopup>((go, p) =>
            {
                p.Title = Label(go, "Title", "");
                p.Definition = Label(go, "Definition", "");
                p.OkButton = Button(go, "OkButton", "OK");
                // OkLabel is the Text on the "Label" child that Button made for OkButton.
                p.OkLabel = p.OkButton.GetComponentInChildren<Text>();
            });
        }
    }
}
