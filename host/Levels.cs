// The host's levels: what the engine's scenes and prefabs would hold, built in code, with the values
// an inspector would set. Level 0 is the menu, 1 the game, 2 the game over, and ScopeTest the scope
// test scene. Missing art is left out: a button or a picture is a plain object.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button or a text field that the typed commands reach by its object's name.
/// </summary>
public class HostControl : MonoBehaviour
{
    public Action click, down, up;
    public Action<string> type;
}

public static class Levels
{
    public const int ScopeTest = 3;

    public static void Register()
    {
        Engine.AddPrefabs(Prefabs);
        Engine.AddLevel(0, Menu);
        Engine.AddLevel(1, Game);
        Engine.AddLevel(2, GameOverLevel);
        Engine.AddLevel(ScopeTest, ScopeTestScene);
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent == null ? null : parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static T Add<T>(GameObject g) where T : Component, new()
    {
        return g.AddComponent<T>();
    }

    static HostControl Control(string name, GameObject parent, Action click)
    {
        HostControl control = Add<HostControl>(Obj(name, parent));
        control.click = click;
        return control;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Add<Text>(Obj(name, parent));
        label.text = text;
        return label;
    }

    static void Field(string name, GameObject parent, string text, Action<string> type)
    {
        Text label = Label(name, parent, text);
        Add<HostControl>(label.gameObject).type = value =>
        {
            label.text = value;
            type(value);
        };
    }

    /// <summary>
    /// Sets a private [SerializeField], as the inspector does.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static void Prefabs()
    {
        GameObject server = Obj("NetworkServer");
        Add<NetworkView>(server);
        NetworkServer networkServer = Add<NetworkServer>(server);
        Engine.AddPrefab(server);

        FirstPersonController firstPerson = Add<FirstPersonController>(Obj("FirstPersonController"));
        GameObject camera = Obj("Camera", firstPerson.gameObject, 0, 1.6f, 0);
        Add<Camera>(camera);
        firstPerson.weapon = Add<RaycastWeapon>(camera);
        Add<WeaponScope>(camera).zoomSpeed = 100;
        Gun(firstPerson);
        Engine.AddPrefab(firstPerson.gameObject);

        ProxyController proxy = Add<ProxyController>(Obj("ProxyController"));
        BoxCollider body = proxy.GetComponent<BoxCollider>();
        body.center = new Vector3(0, 1, 0);
        body.size = new Vector3(1, 2, 1);
        Gun(proxy);
        Engine.AddPrefab(proxy.gameObject);

        NetworkedPlayer player = Add<NetworkedPlayer>(Obj("NetworkedPlayer"));
        Add<NetworkedPlayerData>(player.gameObject);
        player.FirstPersonPrefab = firstPerson;
        player.NetworkedServerPrefab = networkServer;
        player.ThirdPersonPrefab = proxy;
        Engine.AddPrefab(player.gameObject);

        Engine.AddPrefab(Obj("BulletHole"));
        Engine.AddPrefab(Add<ParticleSystem>(Obj("Blood Spill")).gameObject);

        GameObject row = Obj("ScoreBoardRow");
        Add<RectTransform>(row);
        ScoreBoardRow scoreBoardRow = Add<ScoreBoardRow>(row);
        scoreBoardRow.nameText = Label("Name", row);
        scoreBoardRow.killCountText = Label("Kills", row);
        scoreBoardRow.deathCountText = Label("Deaths", row);
        Engine.AddPrefab(row);
    }

    static void Gun(PlayerController controller)
    {
        GameObject flash = Obj("Flash", controller.gameObject, 0.3f, 1.4f, 0.5f);
        controller.weaponFlash = Add<WeaponFlash>(flash);
        controller.weaponFlash.FlashParticleSystem = Add<ParticleSystem>(flash);
        controller.fireLine = Add<FireLine>(Obj("Tracer", controller.gameObject));
    }

    static void Scope(GameObject parent)
    {
        ScopeHUD scope = Add<ScopeHUD>(Obj("Scope", parent));
        scope.zoomInAudio = Clip("zoom in");
        scope.zoomOutAudio = Clip("zoom out");
    }

    static void Menu()
    {
        GameObject canvas = Obj("Menu");
        MenuUIManager menu = Add<MenuUIManager>(canvas);
        HUD hud = Add<HUD>(canvas);
        hud.uiClick = Clip("ui click");
        NetworkManager network = Add<NetworkManager>(canvas);
        menu.MainMenuUI = Add<CanvasGroup>(Obj("MainPanel", canvas));
        menu.HostUI = Add<CanvasGroup>(Obj("HostPanel", canvas));
        menu.JoinUI = Add<CanvasGroup>(Obj("JoinPanel", canvas));

        Control("Host", menu.MainMenuUI.gameObject, () =>
        {
            hud.PlayUIClick();
            menu.SetMainMenuVisibility(false);
            menu.SetHostVisibility(true);
        });
        Control("Join", menu.MainMenuUI.gameObject, () =>
        {
            hud.PlayUIClick();
            menu.SetMainMenuVisibility(false);
            menu.SetJoinVisibility(true);
        });
        foreach(CanvasGroup panel in new[] { menu.HostUI, menu.JoinUI })
        {
            Field("name", panel.gameObject, NetworkedPlayerData.LocalPlayerName, value => NetworkedPlayerData.LocalPlayerName = value);
            Control("Back", panel.gameObject, () =>
            {
                hud.PlayUIClick();
                menu.SetHostVisibility(false);
                menu.SetJoinVisibility(false);
                menu.SetMainMenuVisibility(true);
            });
        }
        Control("Start", menu.HostUI.gameObject, () =>
        {
            hud.PlayUIClick();
            network.StartServer();
        });
        Field("address", menu.JoinUI.gameObject, network.serverAddress, value => network.serverAddress = value);
        Control("Connect", menu.JoinUI.gameObject, () =>
        {
            hud.PlayUIClick();
            network.JoinServer();
        });
    }

    static void Game()
    {
        BoxCollider ground = Add<BoxCollider>(Obj("Ground", null, 0, -0.5f, 0));
        ground.size = new Vector3(60, 1, 60);
        Add<BoxCollider>(Obj("Wall", null, 0, 2, 20)).size = new Vector3(60, 4, 1);
        Add<NetworkManager>(Obj("NetworkManager")).playerPrefab = Engine.Prefab("NetworkedPlayer").GetComponent<NetworkedPlayer>();
        Add<WayPoint>(Obj("WayPoint"));
        Add<Camera>(Add<SpectatorCamera>(Obj("SpectatorCamera")).gameObject);

        GameObject ui = Obj("UI");
        UIManager manager = Add<UIManager>(ui);
        manager.onHudChange = Clip("hud change");
        GameObject hud = Obj("HUD", ui);
        manager.hudCanvas = Add<Canvas>(hud);
        Add<CanvasGroup>(hud);
        GameObject mapCanvas = Obj("MapCanvas", ui);
        manager.mapCanvas = Add<Canvas>(mapCanvas);
        Add<CanvasGroup>(mapCanvas);

        manager.timeoutText = Label("Time", hud);
        GameObject mapButton = Control("Map", hud, manager.ShowMap).gameObject;
        HostControl fire = Control("Fire", hud, null);
        fire.click = Add<FireButton>(fire.gameObject).OnClick;
        fire.gameObject.SetActive(false);
        ZoomButton zoom = Add<ZoomButton>(Obj("Zoom", hud));
        zoom.fireButton = fire.gameObject;
        zoom.mapButton = mapButton;
        HostControl zoomControl = Add<HostControl>(zoom.gameObject);
        zoomControl.down = zoom.OnPointerDown;
        zoomControl.up = zoom.OnPointerUp;
        Scope(hud);
        KillAnnouncement kill = Add<KillAnnouncement>(Obj("KillAnnouncement", hud));
        Add<CanvasGroup>(kill.gameObject);
        kill.announcementText = Label("Announcement", kill.gameObject);
        Add<RespawnTimer>(Label("RespawnTimer", hud).gameObject);
        Add<BloodSplatter>(Add<Image>(Obj("BloodSplatter", hud)).gameObject);

        Map map = Add<Map>(mapCanvas);
        map.onPathConfirmFX = Clip("path confirm");
        Set(map, "_mapImage", Add<Image>(mapCanvas));
        Set(map, "_ground", ground);
        Set(map, "_lineRenderer", Add<LineRenderer>(Obj("Path", mapCanvas)));
        Control("map", mapCanvas, map.OnMapClick);
        map._confirmButton = Add<ConfirmButton>(Control("Confirm", mapCanvas, map.OnMoveConfirm).gameObject);
        Control("HUD", mapCanvas, manager.ShowHUD);
    }

    static void GameOverLevel()
    {
        GameObject board = Obj("ScoreBoard");
        Add<RectTransform>(board);
        ScoreBoard scoreBoard = Add<ScoreBoard>(board);
        scoreBoard.rowPrefab = Engine.Prefab("ScoreBoardRow").GetComponent<ScoreBoardRow>();
        GameOver gameOver = Add<GameOver>(Obj("GameOver"));
        gameOver.scoreBoard = scoreBoard;
        Control("Exit", gameOver.gameObject, gameOver.ExitToLobby);
    }

    static void ScopeTestScene()
    {
        Scope(null);
        Add<ZoomButton>(Obj("Zoom"));
        GameObject camera = Obj("Camera");
        Add<Camera>(camera);
        WeaponScope scope = Add<WeaponScope>(camera);
        scope.zoomSpeed = 100;
        Add<TestScopeHUD>(camera).weaponScope = scope;
    }
}
