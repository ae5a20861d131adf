// The host's match-3 scene: its context and loader, the managers, the board roots and camera, the HUD (moves, targets, booster buttons, back button), the tutorial overlay, the debug panel, the popups, and the prefabs of the board's pieces with placeholder animator controllers that fire the events the code waits on. Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using Match3;
using Match3.View.Popup;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using static Host.Prefabs;
using static Host.Scenes;

namespace Host
{
    /// <summary>
    /// Builds the match-3 scene in code. Build lays out its objects and fills their fields by hand,
    /// and Popups adds its popups. Board renders the live board as text for the host's "board"
    /// command. Every prefab goes through Asset, so a later Build in the same run gets the same
    /// prefab objects. Helpers such as World, Node, Label, Button, Art and Set come from the static
    /// imports of Prefabs and Scenes.
    /// </summary>
    public static class Match3Scene
    {
        /// <summary>A placeholder animator controller: each named state lasts its time and fires its events (at its end, or halfway for "Name/2"), then goes to Idle; the first state given, or Idle, plays on start.</summary>
        static RuntimeAnimatorController Controller(string name, params (string state, float length, string[] events)[] states)
        {
            // Each state is added in the order given, so the first tuple is the state that plays
            // on start. For S("Shuffle", 1f, "OnAnimationTrigger/2", "OnAnimationComplete"),
            // Shuffle fires OnAnimationTrigger at 0.5 s and OnAnimationComplete at 1 s, then
            // returns to Idle.
            var controller = new RuntimeAnimatorController { name = name };
            foreach (var (state, length, events) in states)
            {
                // An Idle tuple becomes a looping state with no events and no transition. Any
                // events listed for Idle are ignored.
                if (state == "Idle")
                {
                    controller.AddState(state, length, loop: true);
                    continue;
                }
                var s = controller.AddState(state, length);
                // A "/2" suffix moves the event to half the state's length and is stripped from
                // the name. With length 0.3, "OnStartFall/2" fires "OnStartFall" at 0.15 s.
                foreach (var e in events) s.Event(e.EndsWith("/2") ? length / 2 : length, e.Replace("/2", ""));
                // This transition names Idle even when no Idle tuple was given. In that case the
                // Idle state is only added after the loop, at the check below.
                s.To("Idle");
            }
            // This guarantees that every controller has a looping Idle, because every state added
            // above transitions to it. When Idle was not among the tuples, it is added last and is
            // not the start state.
            if (controller.State("Idle") == null) controller.AddState("Idle", 1f, loop: true);
            return controller;
        }

        /// <summary>
        /// Builds one state tuple, with the events written inline. With no events given, the array
        /// is empty and the event loop in Controller does nothing.
        /// </summary>
        static (string, float, string[]) S(string state, float length, params string[] events) => (state, length, events);

        /// <summary>
        /// An existing Animator is reused, so calling this again on a cached prefab replaces its
        /// controller instead of adding a second Animator.
        /// </summary>
        static Animator Animated(GameObject go, RuntimeAnimatorController controller)
        {
            var animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        /// <summary>
        /// Adds a child named name at the parent's origin, holding a SpriteRenderer whose sprite is
        /// the Art sprite named art.
        /// </summary>
        static SpriteRenderer SpriteChild(GameObject parent, string name, string art)
        {
            var renderer = World(name, parent, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            renderer.sprite = Art<Sprite>(art);
            return renderer;
        }

        /// <summary>
        /// The prefab cache, keyed by the strings given to Asset. It is emptied whenever Engine
        /// raises Resetting, so a new run builds fresh prefabs, while repeated scene builds within
        /// one run share them.
        /// </summary>
        static readonly Dictionary<string, GameObject> Built = new Dictionary<string, GameObject>();

        static Match3Scene() => Engine.Resetting += Built.Clear;

        /// <summary>A prefab of the scene, built the first time the scene is and kept for its later builds, as Unity keeps an asset: so the pools PoolManager finds by a prefab's name stay that prefab's.</summary>
        static GameObject Asset(string key, Func<GameObject> build)
        {
            // The prefab is rebuilt on a cache miss or when the cached one compares equal to null,
            // as a destroyed Unity object does. The factory runs only on a rebuild, so anything
            // created inside it is made once per cache entry.
            if (!Built.TryGetValue(key, out var prefab) || prefab == null) Built[key] = prefab = Engine.BuildAsset(build);
            return prefab;
        }

        /// <summary>
        /// The key joins the name with the component type names. Blank("Obstacle",
        /// typeof(ObstacleController)) is keyed "Obstacle ObstacleController" and Blank("Border")
        /// is keyed "Border", so one name with different components gives separate prefabs. The
        /// sprite child's art is named after the prefab.
        /// </summary>
        static GameObject Blank(string name, params Type[] components) => Asset(string.Join(" ", components.Select(c => c.Name).Prepend(name)), () =>
        {
            var go = World(name, null, Vector3.zero, components);
            SpriteChild(go, "Sprite", name);
            return go;
        });

        /// <summary>
        /// The scene context comes first, with its installer registered in its Installers list. The
        /// managers and roots are made before the helpers below, which receive them to wire fields
        /// across objects.
        /// </summary>
        public static void Build()
        {
            var context = Node("SceneContext", null, typeof(SceneContext), typeof(Match3SceneInstaller));
            context.GetComponent<SceneContext>().Installers.Add(context.GetComponent<Match3SceneInstaller>());
            Node("EventSystem", null, typeof(EventSystem));

            var cameraObject = World("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
            // The MainCamera tag makes this camera Camera.main. The host's board taps and
            // map-object touches convert world points to screen points through Camera.main.
            cameraObject.tag = "MainCamera";
            var camera = cameraObject.GetComponent<Camera>();
            camera.orthographicSize = 5;
            // Set fills the holder's _mainCamera field by that name.
            Set(World("SceneResources", null, Vector3.zero, typeof(SceneResourceHolder)).GetComponent<SceneResourceHolder>(), "_mainCamera", camera);
            // The background sits at z 10, behind the board roots at z 0. The camera at z -10
            // looks toward both.
            var background = World("Background", null, new Vector3(0, 0, 10), typeof(BackgroundFitter));
            var fitter = background.GetComponent<BackgroundFitter>();
            fitter.background = SpriteChild(background, "Image", "match3_background");
            fitter.boardCamera = camera;

            var roots = World("Match3Roots", null, Vector3.zero);
            // Local helper that makes an empty child of Match3Roots at its origin.
            GameObject Root(string name) => World(name, roots, Vector3.zero);
            // Squares holds both the view and the controller. They are linked to each other below,
            // after the board manager takes the controller.
            var squares = World("Squares", roots, Vector3.zero, typeof(BoardSquaresView), typeof(BoardSquaresController));
            var borders = World("Borders", roots, Vector3.zero, typeof(BoardBordersController));
            var masks = World("Masks", roots, Vector3.zero, typeof(BoardAreaMaskController));
            var carpets = World("Carpets", roots, Vector3.zero, typeof(CarpetBordersController));

            // All managers share one object, so each helper below finds any manager with
            // managers.GetComponent.
            var managers = World("Managers", null, Vector3.zero,
                typeof(AnimationTracker), typeof(BoardManager), typeof(PoolManager), typeof(ContainerManager), typeof(DropManager),
                typeof(GravityManager), typeof(MatchManager), typeof(SpawnManager), typeof(PlayerControlManager), typeof(PowerUpManager),
                typeof(PowerUpAnimationHelper), typeof(BoosterManager), typeof(HintManager), typeof(BlockManager), typeof(CarpetManager),
                typeof(GnomeManager), typeof(ObstacleManager), typeof(WallManager), typeof(LimitManager), typeof(TargetManager),
                typeof(MetricsManager), typeof(StateManager), typeof(ShuffleManager), typeof(Match3SoundManager),
                typeof(Match3TutorialManager), typeof(DebugManager), typeof(AutoPlayManager), typeof(AggressiveAgent), typeof(WhaleAgent),
                typeof(ProfessionalAgent), typeof(AutoPlayer));
            World("Match3SceneLoader", null, Vector3.zero, typeof(Match3SceneLoader));
            World("CheatActivateListener", null, Vector3.zero, typeof(CheatActivateListener));

            var board = managers.GetComponent<BoardManager>();
            board.boardSquaresController = squares.GetComponent<BoardSquaresController>();
            board.boardSquaresController.boardSquaresView = squares.GetComponent<BoardSquaresView>();
            board.boardBordersController = borders.GetComponent<BoardBordersController>();
            board.boardAreaMaskController = masks.GetComponent<BoardAreaMaskController>();
            board.boardCamera = camera;
            board.backgroundFitter = fitter;
            board.Match3Roots = roots.transform;
            board.animationsRoot = Root("Animations").transform;
            // The square prefab comes from the cache, and its SquareView component is the field's
            // value.
            squares.GetComponent<BoardSquaresView>().squarePrefab = Asset("Square", () =>
            {
                var go = World("Square", null, Vector3.zero, typeof(SquareView));
                var view = go.GetComponent<SquareView>();
                view.spriteRenderer = SpriteChild(go, "Tile", "square");
                view.squareDebugView = SpriteChild(go, "Debug", "square_debug");
                return go;
            }).GetComponent<SquareView>();
            // Borders, masks and carpets are plain sprite prefabs, keyed just by their names.
            borders.GetComponent<BoardBordersController>().borderPrefab = Blank("Border");
            masks.GetComponent<BoardAreaMaskController>().maskPrefab = Blank("Mask");
            carpets.GetComponent<CarpetBordersController>().carpetPrefab = Blank("Carpet");
            managers.GetComponent<CarpetManager>().carpetBordersController = carpets.GetComponent<CarpetBordersController>();

            // Order matters here: Hud returns the canvas that Tutorial, DebugPanel, AutoPlay and
            // the shuffle banner are placed on.
            Pieces(managers, roots);
            var canvas = Hud(managers, camera);
            Tutorial(managers.GetComponent<Match3TutorialManager>(), canvas);
            DebugPanel(managers.GetComponent<DebugManager>(), canvas);
            AutoPlay(managers, canvas);

            // The banner is a scene object under the canvas, not a prefab, and it starts inactive.
            var shuffle = Node("ShuffleBanner", canvas, typeof(ShuffleAnimationComponent));
            Animated(shuffle, Controller("Shuffle", S("Shuffle", 1f, "OnAnimationTrigger/2", "OnAnimationComplete")));
            Label(shuffle, "Text", "Shuffle!");
            shuffle.SetActive(false);
            managers.GetComponent<ShuffleManager>().shuffleAnimation = shuffle.GetComponent<ShuffleAnimationComponent>();

            var indicator = World("SelectionIndicator", roots, Vector3.zero);
            SpriteChild(indicator, "Sprite", "selection");
            // Idle is given first, so the indicator idles on start. Show lasts 0.3 s and returns
            // to Idle without firing any event.
            managers.GetComponent<PlayerControlManager>().selectionIndicator = Animated(indicator, Controller("Selection", S("Idle", 1f), S("Show", 0.3f)));
        }

        /// <summary>The pieces' prefabs and roots, and the pools PoolManager sizes by name.</summary>
        static void Pieces(GameObject managers, GameObject roots)
        {
            // Local helper that makes an empty child of Match3Roots, as in Build.
            GameObject Root(string name) => World(name, roots, Vector3.zero);
            // Both portal states fire OnStartFall at 0.15 s and OnAnimationComplete at 0.3 s.
            // Every other state listed, except Idle, fires only OnAnimationComplete at its end.
            // This controller is made on every call but is attached only when the container
            // prefab's factory runs.
            var containerController = Controller("Container",
                S("Idle", 1f), S("PortalIn", 0.3f, "OnStartFall/2", "OnAnimationComplete"), S("PortalOut", 0.3f, "OnStartFall/2", "OnAnimationComplete"),
                S("GeneratorSpawn", 0.3f, "OnAnimationComplete"), S("SwapPrimary", 0.25f, "OnAnimationComplete"),
                S("SwapSecondary", 0.25f, "OnAnimationComplete"), S("SwapUnavailable", 0.3f, "OnAnimationComplete"),
                S("FireworkShake", 0.2f, "OnAnimationComplete"));
            // Eight 0.2 s states with no events. Idle is prepended so that it is the first state
            // and plays on start.
            var fallStop = Controller("FallStop", new[] { "DropFallStop", "DropFallStopRight", "DropFallStopLeft", "IceCubeFallStop", "IceCubeHint", "IceCubeBreak", "CoconutFallStop", "HoneyClick" }
                .Select(s => S(s, 0.2f)).Prepend(S("Idle", 1f)).ToArray());
            // Particle prefabs are cached by their bare names. Each one's particles field points
            // at its own empty Particles child.
            GameObject Particle(string name) => Asset(name, () =>
            {
                var go = World(name, null, Vector3.zero, typeof(DropSwapParticleComponent));
                go.GetComponent<DropSwapParticleComponent>().particles = World("Particles", go, Vector3.zero).transform;
                return go;
            });
            var swapParticle = Particle("SwapParticle");
            var singleSwapParticle = Particle("SingleSwapParticle");
            // Built only on a cache miss. A later Build in the same run reuses this prefab with
            // the controllers and particles from its first build.
            var container = Asset("Container", () =>
            {
                var go = World("Container", null, Vector3.zero, typeof(ContainerController), typeof(ContainerView), typeof(ContainerAnimationComponent));
                var c = go.GetComponent<ContainerController>();
                c.containerView = go.GetComponent<ContainerView>();
                c.containerAnimationComponent = go.GetComponent<ContainerAnimationComponent>();
                c.animator = Animated(go, containerController);
                c.contentRoot = World("Content", go, Vector3.zero).transform;
                c.fallStopAnimator = Animated(World("FallStop", go, Vector3.zero), fallStop);
                // A piece falls faster and faster: it has fallen i rows at the i-th key.
                c.fallCurve = new AnimationCurve(Enumerable.Range(0, 30).Select(i => new Keyframe(Mathf.Sqrt(i / 40f), i)).ToArray());
                c.swapParticlePrefab = swapParticle;
                c.singleSwapParticlePrefab = singleSwapParticle;
                return go;
            });
            var containers = managers.GetComponent<ContainerManager>();
            containers.containerPrefab = container;
            containers.containersRoot = Root("Containers").transform;

            // Drop prefabs are keyed "Drop " plus the name. The controller type given is looked up
            // as DropController to set its view, which is fetched by the view type given.
            GameObject Drop(string name, Type controller, Type view) => Asset("Drop " + name, () =>
            {
                var go = World(name, null, Vector3.zero, controller, view);
                go.GetComponent<DropController>().view = (DropView)go.GetComponent(view);
                var rotation = World("Rotation", go, Vector3.zero);
                var sprite = SpriteChild(rotation, "Sprite", name);
                // Only a ColorDropView gets the sprite and a glow whose art is the name plus
                // "_glow", for example "ColorDrop_glow". Power-up and teacup views get the
                // Rotation child as their rotation root instead.
                if (go.GetComponent<ColorDropView>() is ColorDropView color)
                {
                    color.dropSpriteRenderer = sprite;
                    color.dropGlowSpriteRenderer = SpriteChild(rotation, "Glow", name + "_glow");
                }
                if (go.GetComponent<PowerUpDropView>() is PowerUpDropView powerUp) powerUp.rotationRoot = rotation.transform;
                if (go.GetComponent<TeacupDropView>() is TeacupDropView teacup) teacup.rotationRoot = rotation.transform;
                World("FallAudio", go, Vector3.zero, typeof(AudioSource), typeof(Match3SoundComponent));
                return go;
            });
            var drops = managers.GetComponent<DropManager>();
            // The colour drop and the default drop share one prefab object.
            drops.dropColorPrefab = drops.dropPrefab = Drop("ColorDrop", typeof(DropController), typeof(ColorDropView));
            drops.dropBombPrefab = Drop("Bomb", typeof(DropController), typeof(PowerUpDropView));
            drops.dropFireworkPrefab = Drop("Firework", typeof(DropController), typeof(PowerUpDropView));
            drops.dropRainbowPrefab = Drop("Rainbow", typeof(DropController), typeof(PowerUpDropView));
            drops.dropPlanePrefab = Drop("Plane", typeof(DropController), typeof(PowerUpDropView));
            drops.cookieAnimalPrefab = Drop("Teacup", typeof(DropController), typeof(TeacupDropView));
            drops.almondPrefab = Drop("Almond", typeof(AlmondDropController), typeof(AlmondDropView));
            // Every public Sprite field of DropManager is filled with the Art sprite that has the
            // same name as the field. Adding such a field needs no further wiring here.
            foreach (var field in typeof(DropManager).GetFields().Where(f => f.FieldType == typeof(Sprite)))
                field.SetValue(drops, Art<Sprite>(field.Name));

            // Obstacle and Ice both carry an ObstacleController but have different names, so they
            // are two cached prefabs. The spriteRenderer found in children is the Sprite child
            // Blank added.
            var obstacle = Blank("Obstacle", typeof(ObstacleController));
            obstacle.GetComponent<ObstacleController>().spriteRenderer = obstacle.GetComponentInChildren<SpriteRenderer>();
            managers.GetComponent<ObstacleManager>().obstaclePrefab = obstacle;
            var ice = Blank("Ice", typeof(ObstacleController));
            ice.GetComponent<ObstacleController>().spriteRenderer = ice.GetComponentInChildren<SpriteRenderer>();
            var gnomes = managers.GetComponent<GnomeManager>();
            gnomes.icePrefab = ice;
            gnomes.gnomeRoot = Root("Gnomes").transform;
            // Both move states fire OnStartTween when their 0.3 s end.
            var gnomeController = Controller("Gnome", S("Idle", 1f), S("Horizontal", 0.3f, "OnStartTween"), S("Vertical", 0.3f, "OnStartTween"));
            gnomes.gnomePrefab = Asset("Gnome", () =>
            {
                var go = World("Gnome", null, Vector3.zero, typeof(GnomeController), typeof(GnomeView));
                var view = go.GetComponent<GnomeView>();
                go.GetComponent<GnomeController>().gnomeView = view;
                // Each of the six shapes is a sprite child with its own animation component and
                // Animator, and all six share the one gnome controller.
                SpriteRenderer Shape(string name)
                {
                    var shape = SpriteChild(go, name, "gnome_" + name);
                    shape.gameObject.AddComponent<GnomeAnimationComponent>();
                    Animated(shape.gameObject, gnomeController);
                    return shape;
                }
                view.gnome2x1H = Shape("2x1H"); view.gnome2x1V = Shape("2x1V");
                view.gnome3x1H = Shape("3x1H"); view.gnome3x1V = Shape("3x1V");
                view.gnome5x2H = Shape("5x2H"); view.gnome5x2V = Shape("5x2V");
                return go;
            });

            var blocks = managers.GetComponent<BlockManager>();
            // The block prefab carries a TextMesh child for its amount beside its sprite.
            blocks.squareBlockPrefab = Asset("Block", () =>
            {
                var go = World("Block", null, Vector3.zero, typeof(BlockController));
                var c = go.GetComponent<BlockController>();
                c.spriteRenderer = SpriteChild(go, "Sprite", "block");
                c.amountText = World("Amount", go, Vector3.zero, typeof(TextMesh)).GetComponent<TextMesh>();
                return go;
            });
            blocks.blockTransformRoot = Root("Blocks").transform;
            blocks.itemTransformRoot = Root("BlockItems").transform;

            var walls = managers.GetComponent<WallManager>();
            walls.wallPrefab = Blank("Wall");
            walls.wallsRoot = Root("Walls").transform;

            var spawns = managers.GetComponent<SpawnManager>();
            // The portal's controller is given the sprite child that Blank added.
            var portal = Blank("Portal", typeof(PortalController));
            portal.GetComponent<PortalController>().spriteRenderer = portal.GetComponentInChildren<SpriteRenderer>();
            spawns.portalPrefab = portal;
            spawns.portalTransformRoot = Root("Portals").transform;
            spawns.generatorPrefab = Generator();
            spawns.generatorTransformRoot = Root("Generators").transform;

            // Hint is a cached prefab, so this Animated call swaps the controller on the same
            // Animator on every Build in a run.
            var hint = Blank("SquareHighlightAnimation");
            Animated(hint, Controller("Hint", S("Idle", 1f), S("Tip", 1f)));
            managers.GetComponent<HintManager>().squareHintAnimationPrefab = hint;
            // The helper sits on the same managers object as PowerUpManager.
            managers.GetComponent<PowerUpManager>().powerUpAnimationHelper = managers.GetComponent<PowerUpAnimationHelper>();
            managers.GetComponent<PowerUpAnimationHelper>().fireworkPrefab = Blank("FireworkRocket");

            var sounds = managers.GetComponent<Match3SoundManager>();
            // Cached audio prefab with a Match3SoundDestroyer beside its AudioSource.
            sounds.audioSourcePrefab = Asset("Audio", () => World("Audio", null, Vector3.zero, typeof(AudioSource), typeof(Match3SoundDestroyer)));
            sounds.matchSounds = new List<AudioClip> { Art<AudioClip>("match1"), Art<AudioClip>("match2"), Art<AudioClip>("match3") };
            sounds.mergeSound = Art<AudioClip>("merge");
            sounds.shuffleSound = Art<AudioClip>("shuffle");
            // A scene child of the managers object, not a prefab, so it is made anew on every
            // Build.
            var teacupExit = World("TeacupExitAudio", managers, Vector3.zero, typeof(AudioSource), typeof(Match3SoundComponent));
            managers.GetComponent<GravityManager>().teaCupExitAudio = teacupExit.GetComponent<Match3SoundComponent>();

            // The bins PoolManager sizes by name: the pieces' and the obstacles' particles.
            var pools = new GameObjectIntDictionary();
            // The keys are the same cached prefab objects that the managers hold. This is why
            // Asset keeps one prefab per key across builds.
            pools.Add(drops.dropColorPrefab, 0);
            pools.Add(container, 0);
            pools.Add(hint, 0);
            // Seven more particle prefabs, one per name, are created here only to be listed in the
            // pools.
            foreach (var particle in new[] { "IceParticle", "BoxParticle", "ChainParticle", "CoconutParticle", "HoneyParticle", "IceCreamParticle", "JellyParticle" })
                pools.Add(Blank(particle), 0);
            managers.GetComponent<PoolManager>().poolTuples = pools;
        }

        /// <summary>A generator: its action animation, the three layouts, and the thumbnails of what it can make.</summary>
        static GameObject Generator()
        {
            // No Idle is given, so GeneratorDropFall_A1 plays on start and Idle is added last.
            // Fall fires OnAnimationComplete at 0.3 s, and Born fires OnStartFall at 0.15 s.
            var thumbnail = Controller("GeneratorThumbnail", S("GeneratorDropFall_A1", 0.3f, "OnAnimationComplete"), S("GeneratorDropBorn_A1", 0.3f, "OnStartFall/2"));
            // The "Thumbnail " prefix keeps these cached prefabs apart from the Blank prefab
            // inside each one and from the drops named Bomb or Plane.
            GameObject Thumbnail(string name) => Asset("Thumbnail " + name, () =>
            {
                var go = Blank(name, typeof(GeneratorThumbnailComponent));
                Animated(go, thumbnail);
                return go;
            });
            return Asset("Generator", () =>
            {
                var go = World("Generator", null, Vector3.zero, typeof(GeneratorController), typeof(GeneratorView));
                var c = go.GetComponent<GeneratorController>();
                var view = c.generatorView = go.GetComponent<GeneratorView>();
                // This generator controller is made only when the factory runs, that is, once per
                // cache entry.
                c.animator = Animated(go, Controller("Generator", S("Idle", 1f), S("Generator_Action", 0.3f)));
                // Makes count children named name plus index, 0.3 apart along x, each with an
                // Animator. Layout("Three", 3) yields Three0 at 0, Three1 at 0.3 and Three2 at
                // 0.6.
                List<Transform> Layout(string name, int count) => Enumerable.Range(0, count).Select(i => World(name + i, go, new Vector3(i * 0.3f, 0), typeof(Animator)).transform).ToList();
                view.oneItemLayoutPlaceholders = Layout("One", 1);
                view.twoItemLayoutPlaceholders = Layout("Two", 2);
                view.threeItemLayoutPlaceholders = Layout("Three", 3);
                view.bomb = Thumbnail("Bomb"); view.fireworkH = Thumbnail("FireworkH"); view.fireworkV = Thumbnail("FireworkV");
                view.plane = Thumbnail("Plane"); view.rainbow = Thumbnail("Rainbow"); view.icecream1 = Thumbnail("IceCream1");
                view.coconut1 = Thumbnail("Coconut1"); view.coconut2 = Thumbnail("Coconut2"); view.coconut3 = Thumbnail("Coconut3");
                view.actionAudio = World("ActionAudio", go, Vector3.zero, typeof(AudioSource), typeof(Match3SoundComponent)).GetComponent<Match3SoundComponent>();
                return go;
            });
        }

        /// <summary>The HUD: the left panel with the moves and targets, the booster buttons, the coins, the settings panel with the back button.</summary>
        static GameObject Hud(GameObject managers, Camera camera)
        {
            // The returned canvas also hosts the tutorial, debug, auto play and shuffle objects.
            var canvas = Node("Match3Canvas", null, typeof(Canvas));
            var left = Node("LeftPanel", canvas);
            var moves = Node("Moves", left, typeof(MoveLimitView)).GetComponent<MoveLimitView>();
            // The four digit views share one controller. Warning lasts 1 s and Shake 0.3 s, and
            // neither fires events.
            var digits = Controller("MoveDigits", S("Idle", 1f), S("Warning", 1f), S("Shake", 0.3f));
            MoveLimitDigitView Digits(string name)
            {
                var view = Node(name, moves.gameObject, typeof(Text), typeof(MoveLimitDigitView)).GetComponent<MoveLimitDigitView>();
                view.text = view.GetComponent<Text>();
                view.animator = Animated(view.gameObject, digits);
                return view;
            }
            moves.oneDigitView = Digits("OneDigit"); moves.twoDigitView = Digits("TwoDigits");
            moves.threeDigitView = Digits("ThreeDigits"); moves.fourDigitView = Digits("FourDigits");
            managers.GetComponent<LimitManager>().moveLimitView = moves;

            var targets = managers.GetComponent<TargetManager>();
            targets.targetViewRoot = Node("Targets", left).transform;
            // The two keys make two distinct cached prefabs from the same TargetView builder,
            // which caches nothing by itself.
            targets.targetViewPrefab = Asset("Target", () => TargetView("Target").gameObject).GetComponent<TargetItemViewUI>();
            targets.dropTweenPrefab = Asset("TargetTween", () => TargetView("TargetTween").gameObject).GetComponent<TargetItemViewUI>();
            targets.dropTweenContainer = Node("Tweens", canvas).transform;
            targets.coinTweenPrefab = Asset("Coin", () => Node("Coin", null, typeof(Image)));
            targets.coinText = Label(Node("Coins", canvas), "Count", "0");

            var boosters = managers.GetComponent<BoosterManager>();
            boosters.camera = camera;
            // The fade starts hidden, and the board fade list has a single image.
            boosters.leftPanelFade = Node("LeftPanelFade", canvas, typeof(Image)).GetComponent<Image>();
            boosters.leftPanelFade.gameObject.SetActive(false);
            boosters.backgroundFades = new List<Image> { Node("BoardFade", canvas, typeof(Image)).GetComponent<Image>() };
            var boosterPanel = Node("Boosters", left);
            boosters.hammerPlaceholder = Node("HammerPlaceholder", canvas).transform;
            boosters.rainbowHammerPlaceholder = Node("RainbowHammerPlaceholder", canvas).transform;
            // The button's label starts empty and doubles as the count text. The hint child starts
            // hidden. The click is a persistent listener calling the item's OnClick.
            Match3BoosterItem Booster(string name, BoosterType type)
            {
                var button = Button(boosterPanel, name, "");
                var item = button.gameObject.AddComponent<Match3BoosterItem>();
                item.boosterType = type;
                item.countText = button.GetComponentInChildren<Text>();
                item.hint = Node("Hint", button.gameObject, typeof(Image));
                item.hint.SetActive(false);
                button.onClick.AddPersistentListener(item, nameof(item.OnClick));
                return item;
            }
            boosters.hammerUIitem = Booster("HammerButton", BoosterType.Hammer);
            boosters.rainbowHammerUIitem = Booster("RainbowHammerButton", BoosterType.RainbowHammer);
            boosters.powerUpCreateParticle = Blank("PowerUpCreateParticle");
            boosters.doublePlaneAnimation = Blank("DoublePlanes", typeof(DoublePlaneAnimationComponent));
            // Swing lasts 0.6 s, firing OnTriggerTouch at 0.3 s, then OnTriggerRelease and
            // OnAnimationComplete at 0.6 s.
            GameObject Hammer(string name) => Asset(name, () =>
            {
                var go = Blank(name, typeof(HammerAnimationComponent));
                Animated(go, Controller(name, S("Swing", 0.6f, "OnTriggerTouch/2", "OnTriggerRelease", "OnAnimationComplete")));
                return go;
            });
            boosters.hammerAnimation = Hammer("HammerAnimation");
            boosters.rainbowHammerAnimation = Hammer("RainbowHammerAnimation");
            boosters.rainbowNotUsableTween = Asset("RainbowNotUsable", () => Node("RainbowNotUsable", null, typeof(Image)));

            var settings = Node("SettingsPanel", canvas);
            // The back button's click calls StateManager.ShowQuitPopup on the managers object.
            Button(settings, "BackButton", "Back").onClick.AddPersistentListener(managers.GetComponent<StateManager>(), nameof(StateManager.ShowQuitPopup));
            return canvas;
        }

        /// <summary>
        /// Built through Engine.BuildAsset on every call, with no cache. Callers that need one
        /// shared prefab wrap it in Asset.
        /// </summary>
        static TargetItemViewUI TargetView(string name) => Engine.BuildAsset(() =>
        {
            var go = Node(name, null, typeof(TargetItemViewUI));
            var view = go.GetComponent<TargetItemViewUI>();
            view.icon = Node("Icon", go, typeof(Image)).GetComponent<Image>();
            view.count = Label(go, "Count", "");
            return go;
        }).GetComponent<TargetItemViewUI>();

        /// <summary>
        /// The root and the controllers stay active. Only the visible pieces are hidden at the end.
        /// </summary>
        static void Tutorial(Match3TutorialManager tutorials, GameObject canvas)
        {
            var root = Node("Tutorial", canvas);
            tutorials.tutorialUIRoot = root.transform;
            var fade = tutorials.tutorialFadeController = Node("Fade", root, typeof(TutorialFadeController)).GetComponent<TutorialFadeController>();
            fade.fade = Node("Overlay", fade.gameObject, typeof(Image));
            fade.squareHighlight = World("SquareHighlight", fade.gameObject, Vector3.zero);
            fade.movesHighlight = Node("MovesHighlight", fade.gameObject, typeof(Image));
            fade.targetsHighlight = Node("TargetsHighlight", fade.gameObject, typeof(Image));
            var arrow = tutorials.tutorialArrowController = Node("Arrow", root, typeof(TutorialArrowController)).GetComponent<TutorialArrowController>();
            arrow.arrow = Node("Image", arrow.gameObject, typeof(Image));
            var bubble = tutorials.tutorialBubbleController = Node("Bubble", root, typeof(TutorialBubbleController)).GetComponent<TutorialBubbleController>();
            bubble.text = Label(bubble.gameObject, "Text", "");
            var swap = tutorials.tutorialSwapHandController = Node("SwapHand", root, typeof(TutorialSwapHandController)).GetComponent<TutorialSwapHandController>();
            swap.hand = World("Hand", swap.gameObject, Vector3.zero);
            var doubleClick = tutorials.tutorialDoubleClickHandController = Node("DoubleClickHand", root, typeof(TutorialDoubleClickHandController)).GetComponent<TutorialDoubleClickHandController>();
            doubleClick.hand = World("Hand", doubleClick.gameObject, Vector3.zero);
            // These seven pieces start hidden.
            foreach (var go in new[] { fade.fade, fade.squareHighlight, fade.movesHighlight, fade.targetsHighlight, arrow.arrow, swap.hand, doubleClick.hand }) go.SetActive(false);
        }

        /// <summary>The debug panel (hidden until its button), its choices and buttons each calling the DebugManager method they name, and the drop and board art sets the views read from it.</summary>
        static void DebugPanel(DebugManager debug, GameObject canvas)
        {
            var sets = new[] { "A", "B" };
            // Two sets, each with five drops and their glows, named by number then set. Set B's
            // third drop is "drop3B" with glow "drop3B_glow", and its board is "boardB".
            debug.dropViewSets = sets.Select(set => new DropViewSet
            {
                sprites = Enumerable.Range(1, 5).Select(i => Art<Sprite>("drop" + i + set)).ToList(),
                glows = Enumerable.Range(1, 5).Select(i => Art<Sprite>("drop" + i + set + "_glow")).ToList()
            }).ToList();
            debug.boardSets = sets.Select(set => new BoardSet { sprites = new List<Sprite> { Art<Sprite>("board" + set) } }).ToList();
            // The button named and labelled "Debug" calls ShowDebugUI, which is the only way shown
            // here to reach the panel hidden at the end.
            Button(canvas, "DebugButton", "Debug").onClick.AddPersistentListener(debug, nameof(DebugManager.ShowDebugUI));
            var panel = debug.DebugUI = Node("DebugUI", canvas);
            debug.levelName = Node("LevelName", panel, typeof(LevelNameView)).GetComponent<LevelNameView>();
            debug.levelName.label = Label(debug.levelName.gameObject, "Text", "");
            // Each choice is a dropdown on the panel whose value changes go to the DebugManager
            // method named by method.
            Dropdown Choice(string name, string method, IEnumerable<string> options)
            {
                var dropdown = Node(name, panel, typeof(Dropdown)).GetComponent<Dropdown>();
                dropdown.options = options.Select(o => new Dropdown.OptionData(o)).ToList();
                dropdown.onValueChanged.AddPersistentListener(debug, method);
                return dropdown;
            }
            // Six options, from "0%" through "50%". The value 1 set below selects "10%".
            var percents = Enumerable.Range(0, 6).Select(i => i * 10 + "%").ToList();
            debug.emptyProbabilityDropdown = Choice("EmptyProbability", nameof(DebugManager.ChangeEmptyProbability), percents);
            debug.obstacleProbabilityDropdown = Choice("ObstacleProbability", nameof(DebugManager.ChangeObstacleProbability), percents);
            debug.emptyProbabilityDropdown.value = 1;
            debug.obstacleProbabilityDropdown.value = 1;
            debug.dropSetDropdown = Choice("DropSet", nameof(DebugManager.ChangeSelectedDropSet), sets.Select(set => "Drops " + set));
            debug.boardSetDropdown = Choice("BoardSet", nameof(DebugManager.ChangeSelectedBoardSet), sets.Select(set => "Board " + set));
            // Each button is both named and labelled after its method, so the host can find it by
            // either, for example with "click NextLevel".
            foreach (var method in new[] { nameof(DebugManager.ToggleSquareDebug), nameof(DebugManager.TogglePlaneTargetDebug), nameof(DebugManager.PrintLocks),
                nameof(DebugManager.PrintAnimations), nameof(DebugManager.StartTutorials), nameof(DebugManager.RandomPowerUps), nameof(DebugManager.OpenLevelSelectionPopup),
                nameof(DebugManager.NextLevel), nameof(DebugManager.PreviousLevel), nameof(DebugManager.ChangeActionMode), nameof(DebugManager.UnlockBoosters),
                nameof(DebugManager.LoadTestLevel) })
                Button(panel, method, method).onClick.AddPersistentListener(debug, method);
            debug.locksText = Label(panel, "Locks", "");
            panel.SetActive(false);
        }

        /// <summary>The auto play panel: a start button per agent, and the button that stops it.</summary>
        static void AutoPlay(GameObject managers, GameObject canvas)
        {
            // The three agents sit on the managers object with the AutoPlayManager.
            var autoPlay = managers.GetComponent<AutoPlayManager>();
            autoPlay.aggressiveAgent = managers.GetComponent<AggressiveAgent>();
            autoPlay.whaleAgent = managers.GetComponent<WhaleAgent>();
            autoPlay.professionalAgent = managers.GetComponent<ProfessionalAgent>();
            var panel = Node("AutoPlay", canvas);
            autoPlay.startButtons = Node("StartButtons", panel);
            foreach (var (name, method) in new[] { ("Aggressive", nameof(AutoPlayManager.StartAggressive)), ("Whale", nameof(AutoPlayManager.StartWhale)), ("Professional", nameof(AutoPlayManager.StartProfessional)) })
                Button(autoPlay.startButtons, name + "Button", name).onClick.AddPersistentListener(autoPlay, method);
            // The stop button starts hidden, while the start buttons stay shown.
            autoPlay.terminateButton = Button(panel, "TerminateButton", "Stop").gameObject;
            autoPlay.terminateButton.GetComponent<Button>().onClick.AddPersistentListener(autoPlay, nameof(AutoPlayManager.Terminate));
            autoPlay.terminateButton.SetActive(false);
        }

        /// <summary>The win, quit and level enter popups.</summary>
        public static void Popups()
        {
            // The quit popup's target item prefab is built uncached, with a TargetView made for it
            // and moved under it.
            Popup<LevelQuitPopup>((go, p) =>
            {
                p.layout = Node("Targets", go, typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>();
                p.QuitPopupTargetItem = Engine.BuildAsset(() =>
                {
                    var item = Node("TargetItem", null, typeof(LevelQuitPopupTargetItem)).GetComponent<LevelQuitPopupTargetItem>();
                    item.completeIcon = Node("Complete", item.gameObject, typeof(Image)).GetComponent<Image>();
                    item.notCompleteIcon = Node("NotComplete", item.gameObject, typeof(Image)).GetComponent<Image>();
                    item.remainingGoal = Label(item.gameObject, "Goal", "");
                    item.targetView = TargetView("Target");
                    item.targetView.transform.SetParent(item.transform, false);
                    return item.gameObject;
                }).GetComponent<LevelQuitPopupTargetItem>();
                Button(go, "ContinueButton", "Continue").onClick.AddPersistentListener(p, nameof(p.ContinueButtonClick));
                Button(go, "QuitButton", "Quit").onClick.AddPersistentListener(p, nameof(p.QuitButtonClick));
                Button(go, "CloseButton", "Close").onClick.AddPersistentListener(p, nameof(p.CloseButtonClick));
            });
            Popup<LevelEnterPopup>((go, p) =>
            {
                p.levelText = Label(go, "Level", "");
                Toggle Toggle(string name) => Node(name, go, typeof(Toggle)).GetComponent<Toggle>();
                p.bombAndFireworkToggle = Toggle("BombAndFireworkToggle");
                p.rainbowToggle = Toggle("RainbowToggle");
                p.doublePlanesToggle = Toggle("DoublePlanesToggle");
                Button(go, "LevelPlayButton", "Play level").onClick.AddPersistentListener(p, nameof(p.PlayButtonClick));
                Button(go, "CloseButton", "Close").onClick.AddPersistentListener(p, nameof(p.CloseButtonClick));
            });
            // Built by hand instead of with Controller because it needs the two-argument To calls.
            // Open fires OpeningFinished at 1 s and moves to Idle. Idle loops and has the
            // two-argument transition to Exit.
            Popup<LevelSuccessPopup>((go, p) =>
            {
                var opening = new RuntimeAnimatorController { name = "LevelSuccess" };
                opening.AddState("Open", 1f).Event(1f, "OpeningFinished").To("Idle");
                opening.AddState("Idle", 1f, loop: true).To("Exit", "Exit");
                opening.AddState("Exit", 0.5f);
                // States[0] is Open, the first state added, and it gets the same two-argument
                // transitions to Idle and Exit.
                opening.States[0].To("Idle", "Idle").To("Exit", "Exit");
                Animated(go, opening);
                // The star and the coins share this controller, each through its own Animator.
                var parts = Controller("LevelSuccessParts", S("Idle", 1f), S("Exit", 0.5f));
                p.GoodJobText = Label(go, "GoodJob", "Good job!");
                p.StarEarnedText = Label(go, "StarEarned", "+1");
                p.CoinText = Label(go, "Coin", "");
                p.GoldText = Label(go, "Gold", "");
                p.HudBlocker = Node("HudBlocker", go, typeof(Image)).GetComponent<Image>();
                p.tweenAnimationRoot = Node("Tweens", go).transform;
                var hud = Node("Hud", go, typeof(LevelSuccessHud));
                var hudStar = Node("HudStar", hud, typeof(RectTransform));
                var hudCoin = Node("HudCoin", hud, typeof(RectTransform));
                var star = Node("Star", go);
                p.starTransform = star.transform;
                p.starAnimator = Animated(star, parts);
                p.starAnimationComponent = star.AddComponent<LevelSuccessStarAnimationComponent>();
                p.starAnimationComponent.animator = Animated(Node("Tween", star), Controller("StarTween", S("Idle", 1f), S("Tween", 1.25f)));
                p.starAnimationComponent.tweenTarget = hudStar.GetComponent<RectTransform>();
                p.starAnimationComponent.starImage = Node("Image", star, typeof(Image)).GetComponent<Image>();
                var coins = Node("Coins", go);
                p.coinsTransform = coins.transform;
                p.coinsAnimator = Animated(coins, parts);
                // Three coins, named Coin0 to Coin2. Each coin's tween targets the HUD coin.
                p.coinAnimationComponents = Enumerable.Range(0, 3).Select(i =>
                {
                    var coin = Node("Coin" + i, coins, typeof(LevelSuccessCoinAnimationComponent)).GetComponent<LevelSuccessCoinAnimationComponent>();
                    coin.animator = Animated(coin.gameObject, Controller("CoinTween", S("Idle", 1f), S("Tween", 1.25f)));
                    coin.tweenTarget = hudCoin.GetComponent<RectTransform>();
                    coin.coinImage = Node("Image", coin.gameObject, typeof(Image)).GetComponent<Image>();
                    return coin;
                }).ToList();
                // Set fills the HUD's fields by these names.
                Set(hud.GetComponent<LevelSuccessHud>(), "InfiniteImage", Node("Infinite", hud, typeof(Image)).GetComponent<Image>());
                Set(hud.GetComponent<LevelSuccessHud>(), "Life", Label(hud, "Life", ""));
                Set(hud.GetComponent<LevelSuccessHud>(), "Coin", Label(hud, "Coin", ""));
                Set(hud.GetComponent<LevelSuccessHud>(), "Star", Label(hud, "Star", ""));
                var time = Node("Time", hud, typeof(Text), typeof(com.calnero.localization.ui.LocalizedLabelUI), typeof(com.calnero.localization.ui.TimeDifferenceUI));
                var timeDifference = time.GetComponent<com.calnero.localization.ui.TimeDifferenceUI>();
                timeDifference.timeText = Label(time, "Countdown", "");
                Set(hud.GetComponent<LevelSuccessHud>(), "Time", timeDifference);
            });
            Popup<ActionSelectionPopup>((go, p) => p.modeDropdown = Node("Mode", go, typeof(Dropdown)).GetComponent<Dropdown>());
            Popup<LevelSelectionPopup>((go, p) =>
            {
                p.typeText = Label(go, "Type", "");
                p.itemRoot = Node("Levels", go).transform;
                p.levelNoInput = Node("LevelNoField", go, typeof(InputField)).GetComponent<InputField>();
                Button(go, "TypeButton", "Master/Test").onClick.AddPersistentListener(p, nameof(p.TypeButtonClicked));
                Button(go, "LevelNoButton", "Load").onClick.AddPersistentListener(p, nameof(p.LevelNoButtonClicked));
                Button(go, "CloseButton", "Close").onClick.AddPersistentListener(p, nameof(p.CloseButtonClicked));
                // The level item prefab is built uncached. Its button label is also the item's
                // text.
                p.LevelSelectionItemPrefab = Engine.BuildAsset(() =>
                {
                    var item = Node("Level", null, typeof(LevelSelectionItem)).GetComponent<LevelSelectionItem>();
                    item.normalRoot = Node("Normal", item.gameObject);
                    item.button = Button(item.normalRoot, "LevelButton", "");
                    item.text = item.button.GetComponentInChildren<Text>();
                    item.testGroupText = Label(item.normalRoot, "Group", "");
                    item.difficultyText = Label(item.normalRoot, "Difficulty", "");
                    item.maxLevelText = Label(item.normalRoot, "MaxLevel", "max");
                    item.missingLevelRoot = Node("Missing", item.gameObject);
                    Label(item.missingLevelRoot, "Text", "missing");
                    return item.gameObject;
                }).GetComponent<LevelSelectionItem>();
            });
        }

        /// <summary>The board as text, top row first: each square's piece (colours 1-6; B bomb, H and V fireworks, R rainbow, P plane), and what lies on it.</summary>
        public static string Board()
        {
            // Returns "no board" when there is no current level or no board manager.
            var level = LevelManager.Instance?.currentLevel;
            if (level == null || BoardManager.Instance == null) return "no board\n";
            // Rows run from height-1 down to 0, so a height of 9 lists row 8 first.
            var rows = Enumerable.Range(0, level.height).Reverse()
                .Select(row => (row, cells: Enumerable.Range(0, level.width).Select(col => Cell(SquarePosition.New(col, row).squareModel)).ToList())).ToList();
            // Every column is one wider than the longest cell. The appended "" keeps Max from
            // running on an empty list when the level has no cells. If the longest cells are "."
            // and "2", each column is 2 wide.
            int width = rows.SelectMany(r => r.cells).Append("").Max(c => c.Length) + 1;
            var sb = new System.Text.StringBuilder();
            foreach (var (row, cells) in rows)
                sb.Append(row.ToString().PadLeft(2)).Append(' ').AppendLine(string.Concat(cells.Select(c => c.PadRight(width))).TrimEnd());
            // The three leading spaces line the column numbers up under the cells, after the
            // two-character row labels and their space.
            sb.Append("   ").AppendLine(string.Concat(Enumerable.Range(0, level.width).Select(c => c.ToString().PadRight(width))).TrimEnd());
            return sb.ToString();
        }

        static string Cell(SquareModel square)
        {
            // A square of type None prints empty, but it is still padded to the column width.
            if (square.type == SquareType.None) return "";
            // Colours print by their offset from Color1 plus 1, so Color1 through Color6 print 1
            // to 6. Types not mapped print their enum name, and a square with no drop prints ".".
            var cell = !square.HasDrop() ? "." : square.container.drop.type switch
            {
                >= DropType.Color1 and <= DropType.Color6 => ((int)square.container.drop.type - (int)DropType.Color1 + 1).ToString(),
                DropType.Bomb => "B", DropType.FireworkHorizontal => "H", DropType.FireworkVertical => "V", DropType.Rainbow => "R", DropType.Plane => "P",
                var t => t.ToString()
            };
            // Each obstacle in the container adds "+" and its type, in the list's order.
            if (square.container != null)
                foreach (var obstacle in square.container.obstacles) cell += "+" + obstacle.type;
            // Ice from the gnome manager, then a block with its type and durability, are appended
            // after the obstacles. A carpet ends the cell with "~", so a square holding colour 2
            // on a carpet prints "2~".
            if (GnomeManager.Instance.GetIceObstacle(square.pos) is ObstacleModel ice) cell += "+" + ice.type;
            if (BlockManager.Instance.GetBlock(square.pos) is BlockModel block) cell += "+" + block.type + block.durability;
            if (CarpetManager.Instance.HasCarpet(square.pos)) cell += "~";
            return cell;
        }
    }
}
