/*
 * Exercises a networked ball-racing scene through xUnit facts. Each fact builds a scene, drives
 * menu buttons, RPCs, simulated input and frames, then asserts on transforms, physics state and
 * log text. Several facts call Engine.Clear between roles so one fact can check host, client and
 * server in turn. StartOf derives the expected spawn point from the first generated piece.
 * WithServerComponent keeps its object inactive until a ServerComponent is fully configured.
 */
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using Xunit;

public class RaceTests : EngineTest
{
    /// <summary>
    /// Height added above the track point where a player is expected to appear.
    /// </summary>
    static readonly Vector3 SpawnOffset = new Vector3(0, 2, 0);

    /// <summary>
    /// Expected spawn is one tenth of the way from the first piece's start to its end, then raised
    /// by SpawnOffset: start (0,0,0) and end (0,0,10) give (0,0,1) + (0,2,0) = (0,2,1). Index 0
    /// throws if no piece was generated.
    /// </summary>
    static Vector3 StartOf(Level level)
    {
        Piece first = level.generatedPieces[0];
        return first.start.position + (first.end.position - first.start.position) * 0.1f + SpawnOffset;
    }

    [Fact]
    public void MenuStartsEachRoleAndNewLevelRebuildsOnAServer()
    {
        // Each role is started from its own menu button, and Engine.Clear in between lets the next
        // role start in a fresh scene.
        RaceScene host = Started(m => m.btnHost);
        Assert.True(host.Network.IsHost && host.Network.IsServer && host.Network.IsClient);
        Engine.Clear();
        RaceScene client = Started(m => m.btnClient);
        Assert.True(client.Network.IsClient && !client.Network.IsServer);
        Engine.Clear();
        RaceScene server = Started(m => m.btnServer);
        Assert.True(server.Network.IsServer && !server.Network.IsClient);
        // A server that is already running refuses to start as host as well.
        Assert.False(server.Network.StartHost());

        // Blanking the text first proves that New Level fills it again on a server, here with ten
        // comma-separated keys.
        server.Game.currentLevel.levelText = "";
        server.Menu.btnNewLevel.onClick.Invoke();
        Assert.Equal(10, server.Game.currentLevel.levelText.Split(',').Length);
    }

    [Fact]
    public void HostBuildsTheTrackPieceAfterPieceAndSpawnsItsPlayerAtTheStart()
    {
        RaceScene s = Started(m => m.btnHost);
        Level level = s.Game.currentLevel;
        string[] keys = level.levelText.Split(',');
        Assert.Equal(10, keys.Length);
        // Each key indexes keyPieces, and the generated pieces are clones of those templates in
        // the same order as the keys.
        Assert.Equal(keys.Select(k => level.keyPieces[int.Parse(k)].name + "(Clone)"), level.generatedPieces.Select(p => p.name));
        // Starts at 1 because each piece is checked against the one before it: it must begin at
        // the previous end and face along that end's forward.
        for (int i = 1; i < keys.Length; i++)
        {
            Piece before = level.generatedPieces[i - 1], piece = level.generatedPieces[i];
            Near(before.end.position, piece.start.position);
            Near(before.end.forward, piece.transform.forward);
        }
        // The win trigger is the end object of the last piece.
        Assert.Same(level.LastPiece.end.gameObject, level.winCollider.gameObject);
        Bounds track = level.GetLevelColliderBounds();
        // The death slab lies wholly below the track bounds, and GameBox is centred on those
        // bounds.
        Assert.True(level.deathCollider.bounds.max.y < track.min.y);
        Near(track.center, s.GameBox.transform.position);

        Player player = s.Game.player;
        Assert.True(player.IsOwner);
        // On a host, the local player is owned by client id 0.
        Assert.Equal(0UL, player.NetworkObject.OwnerClientId);
        Near(StartOf(level), player.transform.position);
        Assert.Same(player.transform, s.VirtualCamera.Follow);
        Assert.Same(player.transform, s.VirtualCamera.LookAt);
    }

    [Fact]
    public void ATrackAwayFromTheOriginKeepsItsPlaceAndGetsItsOwnBoundsAndASlabBelowIt()
    {
        RaceScene s = Scenes.Race();
        Engine.Frame();
        Level level = s.Game.currentLevel;
        // Clearing deathCollider checks that generation creates a slab of its own. Lifting the
        // template to y=20 makes bounds that include the origin fail the checks below.
        level.deathCollider = null;
        level.keyPieces[0].transform.position = new Vector3(0, 20, 0);
        level.levelText = "0";
        level.GenerateFromText();
        level.GenerateLevel();
        Piece piece = level.generatedPieces[0];
        Near(new Vector3(0, 20, 0), piece.transform.position);
        // A minimum above 10 shows the bounds come from the lifted piece alone.
        Assert.True(level.GetLevelColliderBounds().min.y > 10);
        Assert.True(level.deathCollider.bounds.max.y < piece.GetComponent<Collider>().bounds.min.y);
    }

    [Fact]
    public void DedicatedServerKeepsOneTextAndSpawnsAClientsPlayerWhileAClientBuildsTheTextItIsSent()
    {
        RaceScene s = Started(m => m.btnServer);
        Level level = s.Game.currentLevel;
        string text = level.levelText;
        Assert.NotEmpty(text);
        // Connecting clients 5 and 6 leaves the text unchanged, and a dedicated server builds no
        // pieces of its own.
        s.Network.ConnectClient(5);
        s.Network.ConnectClient(6);
        Assert.Equal(text, level.levelText);
        Assert.Empty(level.generatedPieces);

        // Client 5's player is spawned only after it reports its level loaded. It is owned by 5,
        // so the server is not its owner.
        s.Game.OnClientLevelLoaded_ServerRpc(5);
        NetworkObject player = s.Network.SpawnManager.GetPlayerNetworkObject(5);
        Assert.Equal(5UL, player.OwnerClientId);
        Assert.False(player.GetComponent<Player>().IsOwner);
        Piece first = level.levelPieces[0];
        // The spawn point is computed from levelPieces here, because the server has no generated
        // pieces.
        Near(first.start.position + (first.end.position - first.start.position) * 0.1f + SpawnOffset, player.transform.position);

        Engine.Clear();
        RaceScene client = Started(m => m.btnClient);
        // A client builds exactly the pieces named in the received text, in order, and spawns no
        // Player itself.
        client.Game.LoadLevel_ClientRpc("2,0,1");
        Assert.Equal(new[] { "Ramp(Clone)", "Straight(Clone)", "RightTurn(Clone)" }, client.Game.currentLevel.generatedPieces.Select(p => p.name));
        Assert.Empty(Object.FindObjectsOfType<Player>());
    }

    [Fact]
    public void NewLevelReplacesThePiecesAndKeepsTheOnePlayer()
    {
        RaceScene s = Started(m => m.btnHost);
        Level level = s.Game.currentLevel;
        // Old pieces are copied before regeneration. The frame lets Unity finish destroying them,
        // after which they compare equal to null.
        Piece[] old = level.generatedPieces.ToArray();
        s.Menu.btnNewLevel.onClick.Invoke();
        Engine.Frame();
        Assert.All(old, p => Assert.True(p == null));
        Assert.Equal(level.levelText.Split(',').Length, level.generatedPieces.Count(p => p != null));
        // Regeneration keeps the existing player instead of adding one.
        Assert.Single(Object.FindObjectsOfType<Player>());
    }

    [Fact]
    public void KeysRollTheBallRelativeToTheCameraUpToItsCapAndSpaceJumps()
    {
        RaceScene s = Started(m => m.btnHost);
        // The camera is turned 90° about Y, so the roll direction must follow the camera rather
        // than the world axes.
        s.Camera.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        Player player = s.Game.player;
        // The cap is lowered to 4 so that 60 frames are enough to reach it.
        player.maxAngularVelocity = 4;
        Input.Press(KeyCode.W);
        Input.Press(KeyCode.A);
        Frames(60);
        // W with A spins the ball about the camera's right plus forward, normalized and held at
        // the cap of 4.
        Vector3 axis = (s.Camera.transform.right + s.Camera.transform.forward).normalized;
        Near(axis * 4, player.rb.angularVelocity);
        Assert.False(player.TrailRenderer.emitting);

        Input.Release(KeyCode.W);
        Input.Release(KeyCode.A);
        Input.Press(KeyCode.Space);
        Frames(3);
        // Three frames after Space, velocity is jumpHeight straight up, and the trail is emitting
        // where it was not while rolling.
        Near(new Vector3(0, player.jumpHeight, 0), player.rb.velocity);
        Assert.True(player.TrailRenderer.emitting);
    }

    [Fact]
    public void TheServerAppliesAClientsInputFromItsRpc()
    {
        RaceScene s = Started(m => m.btnServer);
        s.Game.OnClientLevelLoaded_ServerRpc(5);
        Player player = s.Network.SpawnManager.GetPlayerNetworkObject(5).GetComponent<Player>();
        // The RPC carries a direction and a jump flag, and one frame applies both.
        player.HandleInput_ServerRPC(Vector3.right, true);
        Engine.Frame();
        // Angular x matches speed times fixedDeltaTime to 2 places, which is one step of
        // acceleration.
        Assert.Equal(player.speed * Time.fixedDeltaTime, player.rb.angularVelocity.x, 2);
        Assert.Equal(player.jumpHeight, player.rb.velocity.y, 3);
    }

    [Fact]
    public void DeathSlabAndWinSphereSendThePlayerBackToTheStart()
    {
        RaceScene s = Started(m => m.btnHost);
        Level level = s.Game.currentLevel;
        Player player = s.Game.player;
        // Both trigger volumes get the same treatment: place the player at the zone centre with
        // nonzero velocity, then run one frame.
        foreach (var (zone, word) in new (Collider, string)[] { (level.deathCollider, "Dies"), (level.winCollider, "Wins") })
        {
            player.transform.position = zone.bounds.center;
            player.rb.velocity = Vector3.one;
            string log = Logged(Engine.Frame);
            // The log names the player by NetworkObjectId followed by the word. The player is back
            // at StartOf with zero velocity.
            Assert.Contains($"Player{player.NetworkObjectId} {word}", log);
            Near(StartOf(level), player.transform.position);
            Assert.Equal(Vector3.zero, player.rb.velocity);
        }
    }

    [Fact]
    public void EOnTheHostSpawnsABobbingPickupThatRaisesTheCapWhenTouched()
    {
        RaceScene s = Started(m => m.btnHost);
        Player player = s.Game.player;
        // E is held for one frame, so exactly one pickup appears, 3 units above the player.
        Input.Press(KeyCode.E);
        Engine.Frame();
        Input.Release(KeyCode.E);
        Pickup pickup = Assert.Single(Object.FindObjectsOfType<Pickup>());
        Vector3 spawned = player.transform.position + Vector3.up * 3;
        Near(spawned, pickup.transform.position);
        Frames(25);
        // After 25 frames the pickup sits oscilationDistance above its spawn point, within 0.01.
        Near(spawned + Vector3.up * pickup.oscilationDistance, pickup.transform.position, 0.01f);

        // Touching the pickup raises maxAngularVelocity to 12 and destroys the pickup.
        player.transform.position = pickup.transform.position;
        Engine.Frame();
        Assert.Equal(12, player.maxAngularVelocity);
        Assert.True(pickup == null);
    }

    [Fact]
    public void FreeCameraPansLooksFliesZoomsSprintsAndFocuses()
    {
        RaceScene s = Scenes.Race();
        Engine.Frame();
        Transform cam = s.Camera.transform;
        Vector3 at = cam.position;
        // Middle mouse pans: Mouse X of 1 moves the camera 0.2 along world -X.
        Input.Press(KeyCode.Mouse2);
        Input.SetAxis("Mouse X", 1);
        Engine.Frame();
        Near(at + Vector3.right * -0.2f, cam.position);

        Input.Release(KeyCode.Mouse2);
        // Right mouse looks: both axes at 100 turn the camera 3° right and 3° up (negative Euler x
        // pitches up).
        Input.Press(KeyCode.Mouse1);
        Input.SetAxis("Mouse X", 100);
        Input.SetAxis("Mouse Y", 100);
        Engine.Frame();
        Near(Quaternion.Euler(new Vector3(-3, 3, 0)) * Vector3.forward, cam.forward);

        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        // With right mouse still held, W and E fly along forward plus up, normalized, 0.2 per
        // frame.
        Input.Press(KeyCode.W);
        Input.Press(KeyCode.E);
        at = cam.position;
        Engine.Frame();
        Near(at + (cam.forward + cam.up).normalized * 0.2f, cam.position);

        Input.Release(KeyCode.Mouse1);
        // With shift held, scroll of 1 moves the camera 0.3 along its forward.
        Input.Press(KeyCode.LeftShift);
        Input.SetAxis("Mouse ScrollWheel", 1);
        at = cam.position;
        Engine.Frame();
        Near(at + cam.forward * 0.3f, cam.position);

        Input.Release(KeyCode.LeftShift);
        Input.SetAxis("Mouse ScrollWheel", 0);
        // A 2-unit box with a collider and renderer stands 20 units ahead. F leaves the camera 4
        // units back from it along forward, within 0.05.
        var box = new GameObject("Box");
        box.transform.position = cam.position + cam.forward * 20;
        box.transform.localScale = Vector3.one * 2;
        box.AddComponent<BoxCollider>();
        box.AddComponent<MeshRenderer>();
        Input.mousePosition = new Vector3(400, 300, 0);
        Input.Press(KeyCode.F);
        Engine.Frame();
        Near(box.transform.position - cam.forward * 4, cam.position, 0.05f);
    }

    [Fact]
    public void WithUnityLikeOffTheKeysMoveAndTurnTheVirtualCamera()
    {
        RaceScene s = Scenes.Race();
        // With useUnityLike off, the same inputs move the virtual camera: D with middle mouse
        // shifts it 0.2 right, and right mouse yaws it 0.3° over 10 frames.
        s.Camera.useUnityLike = false;
        Engine.Frame();
        Transform vcam = s.VirtualCamera.transform;
        Input.Press(KeyCode.Mouse2);
        Input.Press(KeyCode.D);
        Engine.Frame();
        Near(Vector3.right * 0.2f, vcam.position);

        Input.Release(KeyCode.Mouse2);
        Input.Press(KeyCode.Mouse1);
        Frames(10);
        Near(Quaternion.Euler(new Vector3(0, 0.3f, 0)) * Vector3.forward, vcam.forward);
    }

    [Fact]
    public void ServerComponentSetsItsComponentsByRole()
    {
        var network = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        // The server starts before the object exists, so the renderer is disabled as soon as the
        // object activates.
        network.StartServer();
        MeshRenderer onServer = WithServerComponent(true);
        Assert.False(onServer.enabled);

        Engine.Clear();
        network = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        // Here the object activates with its renderer off before StartClient. The inverse state is
        // applied after the client starts, turning the renderer on.
        MeshRenderer onClient = WithServerComponent(false);
        network.StartClient();
        Assert.True(onClient.enabled);
    }

    /// <summary>An object whose ServerComponent wants its renderer (and other) off on a server, and the inverse elsewhere.</summary>
    static MeshRenderer WithServerComponent(bool rendererEnabled, Component other = null)
    {
        var g = new GameObject("Thing");
        // Staying inactive keeps the component from running its activation callbacks until every
        // setting below is in place.
        g.SetActive(false);
        g.AddComponent<NetworkObject>();
        MeshRenderer renderer = g.AddComponent<MeshRenderer>();
        // The starting state is the opposite of what the role should produce, so a change is
        // visible.
        renderer.enabled = rendererEnabled;
        var server = g.AddComponent<ServerComponent>();
        server.RequiredType = ServerComponent.ConnectionType.Server;
        server.DesiredState = ServerComponent.EnabledState.Disabled;
        server.ToggleTheInverse = true;
        server.componentsToApplyTo.Add(renderer);
        // Lets a test add a component that lives on a different GameObject.
        if (other != null) server.componentsToApplyTo.Add(other);
        g.SetActive(true);
        return renderer;
    }

    [Fact]
    public void ServerComponentLogsAComponentThatIsNotOnItsObject()
    {
        new GameObject("NetworkManager").AddComponent<NetworkManager>().StartServer();
        BoxCollider elsewhere = new GameObject("Elsewhere").AddComponent<BoxCollider>();
        string log = Logged(() => WithServerComponent(true, elsewhere));
        Assert.Contains("is not on the same GameObject", log);
        // The foreign collider is only logged, never toggled.
        Assert.True(elsewhere.enabled);
    }

    [Fact]
    public void GenerateFromTextSkipsAndLogsBadEntries()
    {
        RaceScene s = Scenes.Race();
        Engine.Frame();
        Level level = s.Game.currentLevel;
        // 'a' is not a number and 7 is no key index, so both are logged and skipped, leaving
        // keyPieces[1] then [0].
        level.levelText = "1,a,7,0";
        string log = Logged(level.GenerateFromText);
        Assert.Equal(new[] { level.keyPieces[1], level.keyPieces[0] }, level.levelPieces);
        Assert.Contains("Could not convert Text to Int: a", log);
        Assert.Contains("Key 7 did not exist in keyPieces", log);
    }

    [Fact]
    public void RandomLevelsHaveTenPiecesOrOneToBelowTheMax()
    {
        RaceScene s = Scenes.Race();
        Engine.Frame();
        Level level = s.Game.currentLevel;
        // A max of 0 yields ten pieces. With 3, forty runs give only counts 1 and 2, so the upper
        // bound is exclusive.
        level.maxGenerateatedPieces = 0;
        level.GenerateRandomLevel();
        Assert.Equal(10, level.levelPieces.Count);
        Assert.Equal(10, level.generatedLevelText.Split(',').Length);

        level.maxGenerateatedPieces = 3;
        var counts = Enumerable.Range(0, 40).Select(_ =>
        {
            level.GenerateRandomLevel();
            return level.generatedLevelText.Split(',').Length;
        }).Distinct().OrderBy(n => n);
        Assert.Equal(new[] { 1, 2 }, counts);
    }

    [Fact]
    public void NewLevelOnAClientChangesNothing()
    {
        RaceScene s = Started(m => m.btnClient);
        // On a client, New Level leaves the text and the built pieces untouched, and none are
        // destroyed.
        s.Game.LoadLevel_ClientRpc("0,1");
        Piece[] pieces = s.Game.currentLevel.generatedPieces.ToArray();
        s.Menu.btnNewLevel.onClick.Invoke();
        Engine.Frame();
        Assert.Equal("0,1", s.Game.currentLevel.levelText);
        Assert.Equal(pieces, s.Game.currentLevel.generatedPieces);
        Assert.All(pieces, p => Assert.True(p != null));
    }

    [Fact]
    public void AServerSpawnsAClientsPlayerOnce()
    {
        RaceScene s = Started(m => m.btnServer);
        s.Game.OnClientLevelLoaded_ServerRpc(5);
        // A second loaded report from the same client does not spawn another player.
        s.Game.OnClientLevelLoaded_ServerRpc(5);
        Assert.Single(Object.FindObjectsOfType<Player>());
    }
}
