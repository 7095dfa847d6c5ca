// The scenes Unity would load, built in code as a scene load does: objects inactive, components added
// and fields wired, then activated. Prefabs are Engine.Prefab assets.
using Cinemachine;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the objects Scenes.Race builds, so Program can click the menu buttons and read the
/// GameManager's level at the end.
/// </summary>
public class RaceScene
{
    public NetworkManager Network;
    public NetworkManagerUI Menu;
    public CameraMouseMoveHandler Camera;
    public CinemachineVirtualCamera VirtualCamera;
    public GameObject GameBox;
    public GameManager Game;
}

/// <summary>
/// Holds the objects Scenes.Pegs builds. BallPrototype is the ball handed to the Launcher and is
/// never activated.
/// </summary>
public class PegScene
{
    public GameBoard Board;
    public GameWorld World;
    public Launcher Launcher;
    public Ball BallPrototype;
}

public static class Scenes
{
    /// <summary>
    /// Every object is created inactive and gets all its fields set before the final loop activates
    /// it, so each component's Awake sees its references already wired.
    /// </summary>
    public static RaceScene Race()
    {
        var s = new RaceScene();
        GameObject network = Inactive("NetworkManager");
        s.Network = network.AddComponent<NetworkManager>();

        GameObject ui = Inactive("UI");
        s.Menu = ui.AddComponent<NetworkManagerUI>();
        s.Menu.btnServer = Child(ui, "Server", Vector3.zero).AddComponent<Button>();
        s.Menu.btnHost = Child(ui, "Host", Vector3.zero).AddComponent<Button>();
        s.Menu.btnClient = Child(ui, "Client", Vector3.zero).AddComponent<Button>();
        s.Menu.btnNewLevel = Child(ui, "NewLevel", Vector3.zero).AddComponent<Button>();

        GameObject camera = Inactive("Camera");
        camera.transform.position = new Vector3(0, 5, -10);
        camera.AddComponent<Camera>();
        s.Camera = camera.AddComponent<CameraMouseMoveHandler>();
        s.Camera.brain = camera.AddComponent<CinemachineBrain>();
        // ~0 sets every bit, so both layer masks cover all layers.
        s.Camera.clickToFocusLayers = ~0;
        s.Camera.groundLayers = ~0;

        GameObject virtualCamera = Inactive("VirtualCamera");
        s.VirtualCamera = virtualCamera.AddComponent<CinemachineVirtualCamera>();
        s.GameBox = Inactive("GameBox");

        GameObject manager = Inactive("GameManager");
        manager.AddComponent<NetworkObject>();
        s.Game = manager.AddComponent<GameManager>();
        s.Game.levelPrefab = LevelPrefab();
        s.Game.playerPrefab = PlayerPrefab();
        s.Game.pickupPrefabs.Add(PickupPrefab());
        s.Game.cameraRef = s.Camera;
        s.Game.gameBox = s.GameBox;

        // Activation wakes the objects in this array's order, with the GameManager last.
        foreach (GameObject g in new[] { network, ui, camera, virtualCamera, s.GameBox, manager }) g.SetActive(true);
        return s;
    }

    /// <summary>
    /// levelData is the raw board text Program read from the file. It is stored on GameWorld before
    /// the object is activated.
    /// </summary>
    public static PegScene Pegs(string levelData)
    {
        var s = new PegScene();
        GameObject board = Inactive("GameBoard");
        s.Board = board.AddComponent<GameBoard>();
        // The six walls enclose a region about 20 by 20 in x and y. The back and front walls at z
        // 2 and -2 keep everything inside a thin slab.
        s.Board.wallLeft = Wall(board, "WallLeft", new Vector3(-10, 0, 0), new Vector3(1, 20, 3));
        s.Board.wallRight = Wall(board, "WallRight", new Vector3(10, 0, 0), new Vector3(1, 20, 3));
        s.Board.wallTop = Wall(board, "WallTop", new Vector3(0, 10, 0), new Vector3(20, 1, 3));
        s.Board.wallBottom = Wall(board, "WallBottom", new Vector3(0, -10, 0), new Vector3(20, 1, 3));
        s.Board.wallBack = Wall(board, "WallBack", new Vector3(0, 0, 2), new Vector3(20, 20, 1));
        s.Board.wallFront = Wall(board, "WallFront", new Vector3(0, 0, -2), new Vector3(20, 20, 1));

        GameObject world = Inactive("GameWorld");
        s.World = world.AddComponent<GameWorld>();
        s.World.levelData = levelData;
        // Registers peg prefabs under the characters 'o' and 'x': the round peg gets 1 hit point
        // and the box peg gets 3.
        s.World.AddPrefav('o', PegPrefab("RoundPeg", false, 1));
        s.World.AddPrefav('x', PegPrefab("BoxPeg", true, 3));

        GameObject launcher = Inactive("Launcher");
        launcher.transform.position = new Vector3(0, 6, 0);
        s.Launcher = launcher.AddComponent<Launcher>();
        // LaunchPoint sits one unit below the launcher, at world (0, 5, 0).
        s.Launcher.launchPoint = Child(launcher, "LaunchPoint", Vector3.down);
        s.Launcher.shootEffect = launcher.AddComponent<ParticleSystem>();
        s.Launcher.launchForce = 20;
        s.Launcher.maxChargeTime = 4;

        // The ball is never activated, so it stays an inactive template. Copies made with
        // Instantiate keep its inactive state until something activates them.
        GameObject ball = Inactive("Ball");
        ball.AddComponent<Rigidbody>().drag = 0.5f;
        ball.AddComponent<SphereCollider>();
        s.BallPrototype = ball.AddComponent<Ball>();
        s.BallPrototype.stopSpeedSq = 0.25f;
        s.BallPrototype.stopTimeTillDead = 1;
        s.BallPrototype.damageValue = 1;
        s.Launcher.ballPrototype = s.BallPrototype;

        foreach (GameObject g in new[] { board, world, launcher }) g.SetActive(true);
        return s;
    }

    /// <summary>
    /// Starting inactive means AddComponent does not Awake a component before its fields are set.
    /// </summary>
    static GameObject Inactive(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// The parent setter keeps the child's world pose, so localPosition is assigned afterwards to
    /// place the child relative to its parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        g.transform.localPosition = localPosition;
        return g;
    }

    static GameObject Wall(GameObject board, string name, Vector3 at, Vector3 size)
    {
        GameObject wall = Child(board, name, at);
        wall.AddComponent<BoxCollider>().size = size;
        return wall;
    }

    /// <summary>
    /// Prefab roots are assets outside the scene, so the level and its pieces never receive
    /// messages themselves.
    /// </summary>
    static Level LevelPrefab()
    {
        Level level = Engine.Prefab("Level").AddComponent<Level>();
        level.deathCollider = Child(level.gameObject, "DeathZone", Vector3.zero).AddComponent<BoxCollider>();
        // Worked shapes: Straight's track box spans z 0 to 10 with its top at y 0, and it ends 10
        // ahead. RightTurn ends at (5, 0, 5) turned 90 degrees. Ramp ends 10 ahead and 3 lower.
        level.keyPieces.Add(PiecePrefab("Straight", new Vector3(0, 0, 10), 0, new Vector3(0, -0.25f, 5), new Vector3(2, 0.5f, 10)));
        level.keyPieces.Add(PiecePrefab("RightTurn", new Vector3(5, 0, 5), 90, new Vector3(2.5f, -0.25f, 3), new Vector3(7, 0.5f, 6)));
        level.keyPieces.Add(PiecePrefab("Ramp", new Vector3(0, -3, 10), 0, new Vector3(0, -1.75f, 5), new Vector3(2, 3.5f, 10)));
        return level;
    }

    /// <summary>A root whose BoxCollider is its stretch of track, and a child Path whose child is the end point.</summary>
    static Piece PiecePrefab(string name, Vector3 end, float endYaw, Vector3 trackCenter, Vector3 trackSize)
    {
        GameObject root = Engine.Prefab(name);
        BoxCollider track = root.AddComponent<BoxCollider>();
        track.center = trackCenter;
        track.size = trackSize;
        Piece piece = root.AddComponent<Piece>();
        piece.PathTrans = Child(root, "Path", Vector3.zero).transform;
        Child(piece.PathTrans.gameObject, "End", end).transform.localRotation = Quaternion.Euler(new Vector3(0, endYaw, 0));
        // Called by hand once the Path and End children exist, because an asset gets no Awake or
        // Start that could run it.
        piece.BuildPAth();
        return piece;
    }

    static Player PlayerPrefab()
    {
        GameObject root = Engine.Prefab("Player");
        root.AddComponent<NetworkObject>();
        Rigidbody rb = root.AddComponent<Rigidbody>();
        root.AddComponent<SphereCollider>();
        TrailRenderer trail = root.AddComponent<TrailRenderer>();
        root.AddComponent<ClientNetworkTransform>();
        Player player = root.AddComponent<Player>();
        // Both fields point at components on this same root. Instantiate remaps them to the
        // clone's own components.
        player.rb = rb;
        player.TrailRenderer = trail;
        return player;
    }

    static Pickup PickupPrefab()
    {
        GameObject root = Engine.Prefab("Pickup");
        root.AddComponent<NetworkObject>();
        // isTrigger makes contacts report without blocking movement.
        root.AddComponent<SphereCollider>().isTrigger = true;
        Pickup pickup = root.AddComponent<Pickup>();
        // Keys at 0, 0.5 and 1 rise from 0 to 1 and back over one unit of curve time.
        pickup.oscilationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        return pickup;
    }

    static Peg PegPrefab(string name, bool box, int hitPoints)
    {
        GameObject root = Engine.Prefab(name);
        if (box) root.AddComponent<BoxCollider>();
        else root.AddComponent<SphereCollider>();
        root.AddComponent<MeshRenderer>();
        Peg peg = root.AddComponent<Peg>();
        peg.hitPoints = hitPoints;
        return peg;
    }
}
