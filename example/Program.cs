// The program's start: Unity's part for the game and no more. It builds the three scenes in code, runs
// 0.02 s frames, delivers the ball's physics contacts, and reads one command a line from standard input:
// hold S, wait S, tap NAME, back. After each it prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    public const float Frame = 0.02f;
    public const float BallRadius = 0.25f;
    static readonly List<Image> bars = new List<Image>();
    static (Collider collider, bool trigger) touching;
    static bool ads, quit;

    public static void Main(string[] args)
    {
        Start(args.Contains("--ads"));
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
            if (quit) break;
        }
    }

    /// <summary>Registers the scenes, loads the boot scene and runs until the game scene is up.</summary>
    public static void Start(bool withAds)
    {
        ads = withAds;
        Host.RegisterScene("Boot", () => new GameObject("GameLoder", typeof(StackBall_GameLoder), typeof(ExistGame)));
        Host.RegisterScene("StackBall_MainScence", BuildMain);
        Host.RegisterScene("StackBall_GameScence", BuildGame);
        Host.contacts = Contacts;
        Application.quitting += () => quit = true;
        SceneManager.LoadScene("Boot");
        Wait(0.5f);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Host.Step(Frame);
    }

    public static string Run(string command)
    {
        quit = false;
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.FirstOrDefault() ?? "";
        float seconds = words.Length > 1 && float.TryParse(words[1], out float s) ? s : 0;
        switch (verb)
        {
            case "hold":
                BallControl ball = Find<BallControl>();
                if (ball == null) return "nothing to hold on this screen";
                ball.OnButtonDown();
                Wait(seconds);
                ball.OnButtonUp();
                break;
            case "wait":
                Wait(seconds);
                break;
            case "tap" when words.Length > 1:
                Button button = Host.Objects.Where(go => go.name == words[1] && go.activeInHierarchy).Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null);
                if (button == null) return "no button " + words[1] + " to tap";
                button.onClick.Invoke();
                break;
            case "back":
                Host.PressKey(KeyCode.Escape);
                break;
            default:
                return "commands: hold S, wait S, tap NAME, back";
        }
        Host.Step(Frame);
        return quit ? "quit" : Screen();
    }

    /// <summary>Each active text, each fill bar, and the buttons that can be tapped.</summary>
    public static string Screen()
    {
        var lines = new List<string> { "--" };
        GameObject[] shown = Host.Objects.Where(go => go.activeInHierarchy).ToArray();
        foreach (GameObject go in shown)
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.text != "") lines.Add(go.name + ": " + text.text);
            Image image = go.GetComponent<Image>();
            if (bars.Contains(image)) lines.Add(go.name + ": " + Math.Round(image.fillAmount * 100) + "%");
        }
        lines.Add("buttons: " + string.Join(", ", shown.Where(go => go.GetComponent<Button>() != null).Select(go => go.name)));
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>The first component of that type on an active object.</summary>
    public static T Find<T>() where T : Component =>
        Host.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// The ball meets the top floor left in the tower, or the ground once none is left, at the segment
    /// whose yaw sector faces it. A solid ball is held up; a trigger passes.
    /// </summary>
    static void Contacts()
    {
        StackBall_PlayerBall ball = Find<StackBall_PlayerBall>();
        GroundControl tower = Find<GroundControl>();
        if (ball == null || tower == null)
        {
            touching = default;
            return;
        }
        Transform top = tower.transform.GetChild(tower.transform.childCount > 1 ? 1 : 0);
        Vector3 at = ball.transform.position;
        bool trigger = ball.playerCollider.isTrigger;
        if (at.y - BallRadius > top.position.y)
        {
            touching = default;
            return;
        }
        if (!trigger && ball.playerRigibody.velocity.y < 0)
        {
            ball.playerRigibody.velocity = Vector3.zero;
            ball.transform.position = new Vector3(at.x, top.position.y + BallRadius, at.z);
        }
        double facing = Math.Atan2(at.x, at.z) * 180 / Math.PI;
        Transform under = top == tower.ground ? top : top.Cast<Transform>().OrderBy(s => ((facing - s.eulerAngles.y) % 360 + 360) % 360).First();
        Collider hit = under.GetComponent<Collider>();
        if (touching == (hit, trigger)) return;
        touching = (hit, trigger);
        if (trigger) ball.gameObject.SendMessage("OnTriggerEnter", hit);
        else ball.gameObject.SendMessage("OnCollisionEnter", new Collision(hit, new Vector3(at.x, top.position.y, at.z)));
    }

    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.parent = parent;
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();

    static Image Bar(string name, Transform parent)
    {
        Image bar = Add<Image>(name, parent);
        bars.Add(bar);
        return bar;
    }

    static void BuildMain()
    {
        Transform canvas = Make("Canvas", null, typeof(RectTransform)).transform;
        var panel = Add<StackBall_MainPanel>("MainPanel", canvas);
        panel.currentLvTxt = Add<Text>("currentLvTxt", panel.transform);
        panel.coinsCount = Add<Text>("coinsCount", panel.transform);
        panel.diamondCount = Add<Text>("diamondCount", panel.transform);
        panel.playBtn = Add<Button>("playBtn", panel.transform);
        panel.setBtn = Add<Button>("setBtn", panel.transform);
        panel.SetPanel = Make("SetPanel", canvas);
        Add<Text>("setTitle", panel.SetPanel.transform).text = "设置";
        panel.SetPanel.SetActive(false);
    }

    static void BuildGame()
    {
        bars.Clear();
        var floors = Add<SpawnPool>("PoolManager", null);
        floors.poolName = "Floors";
        var white = new Material(new Color(1, 1, 1, 1));
        for (int n = 1; n <= 9; n++) floors.prefabs["Stack_" + n] = Stack(n + 3, white);
        var particles = Add<SpawnPool>("ParticlesPool", null);
        particles.poolName = "Particles";
        particles.prefabs["waterStain"] = () =>
        {
            var stain = new GameObject("waterStain", typeof(MeshRenderer), typeof(StackBall_ParticlesCtrl));
            stain.GetComponent<MeshRenderer>().material = new Material(new Color(0.3f, 0.5f, 1, 1));
            stain.GetComponent<StackBall_ParticlesCtrl>().hideTime = 1.5f;
            return stain.transform;
        };
        Transform camera = Make("Main Camera", null).transform;
        camera.position = new Vector3(0, 55, -30);

        Transform canvas = Make("Canvas", null, typeof(RectTransform), typeof(StackBall_FitSafeArea)).transform;
        var gamePanel = Add<StackBall_GamePanel>("GamePanel", canvas);
        Transform g = gamePanel.transform;
        gamePanel.txtCurrentScore = Add<Text>("txtCurrentScore", g);
        gamePanel.txtCurrentLv = Add<Text>("txtCurrentLv", g);
        gamePanel.txtNextLv = Add<Text>("txtNextLv", g);
        gamePanel.txtMaxScore = Add<Text>("txtMaxScore", g);
        gamePanel.imgLvSld = Bar("imgLvSld", g);
        gamePanel.imgSld = Make("imgSld", g);
        gamePanel.invincibleImg = Bar("invincibleImg", gamePanel.imgSld.transform);
        Add<Text>("warning", gamePanel.imgSld.transform).text = "无敌即将结束";
        gamePanel.imgSld.transform.GetChild(1).gameObject.SetActive(false);
        gamePanel.imgStartTip = Make("imgStartTip", g);
        Add<Text>("startTip", gamePanel.imgStartTip.transform).text = "按住屏幕下落";
        gamePanel.backBtn = Add<Button>("backBtn", g);
        gamePanel.flyImg = Make("flyImg", g, typeof(StackBall_FlyImgCtrl));
        foreach (string word in new[] { "加油", "完美", "无敌" }) Add<Text>("flyImg" + word, gamePanel.flyImg.transform).text = word;
        gamePanel.flyImg.SetActive(false);
        Image imgBg = Add<Image>("imgBg", canvas);

        var failPanel = Add<StackBall_FailPanel>("FailPanel", canvas);
        failPanel.txtCurrentLv1 = Add<Text>("txtCurrentLv1", failPanel.transform);
        failPanel.txtCurrentLv2 = Add<Text>("txtCurrentLv2", failPanel.transform);
        failPanel.txtNextLv = Add<Text>("txtNextLv", failPanel.transform);
        failPanel.imgLvSld = Bar("imgLvSld", failPanel.transform);
        failPanel.backBtn = Add<Button>("backBtn", failPanel.transform);
        failPanel.againBtn = Add<Button>("againBtn", failPanel.transform);
        failPanel.helpBtn = Add<Button>("helpBtn", failPanel.transform);
        failPanel.gameObject.SetActive(false);
        var passPanel = Add<StackBall_PassPanel>("PassPanel", canvas);
        passPanel.currentLvTxt = Add<Text>("currentLvTxt", passPanel.transform);
        passPanel.countTxt = Add<Text>("countTxt", passPanel.transform);
        passPanel.maxScoreTxt = Add<Text>("maxScoreTxt", passPanel.transform);
        passPanel.nextBtn = Add<Button>("nextBtn", passPanel.transform);
        passPanel.videoNextBtn = Add<Button>("videoNextBtn", passPanel.transform);
        passPanel.shareBtn = Add<Button>("shareBtn", passPanel.transform);
        passPanel.gameObject.SetActive(false);
        GameObject rivivePanel = Make("RivivePanel", canvas);
        Button reviveBtn = Add<Button>("reviveBtn", rivivePanel.transform);
        rivivePanel.SetActive(false);

        var caidai = Add<ParticleSystem>("caidai", null);
        var tower = Add<GroundControl>("GroundControl", null);
        tower.ground = Make("Ground", tower.transform, typeof(Collider)).transform;
        tower.ground.tag = "Ground";
        tower.materials = new[] { new Material(new Color(0, 0, 0, 1)) }
            .Concat(Enumerable.Range(1, 5).Select(i => new Material(new Color(i / 5f, 1 - i / 5f, 0.5f, 1)))).ToArray();
        tower.imgBg = imgBg;
        tower.caidai = caidai;

        var rig = Add<BallControl>("BallControl", null);
        rig.transform.position = new Vector3(0, 1, -1.5f);
        rig.mainCam = camera;
        rig.camMoveSpeed = 0.1f;
        rig.Acceleration = 30;
        GameObject ball = Make("Ball", rig.transform, typeof(Rigidbody), typeof(Collider), typeof(StackBall_PlayerBall));
        ball.GetComponent<StackBall_PlayerBall>().playerVelocityY = 5;
        ball.GetComponent<StackBall_PlayerBall>().caidai = caidai;
        Make("shadow", ball.transform);
        Make("trail", ball.transform);
        Transform effects = Make("effects", ball.transform).transform;
        Make("fire", effects);
        Make("invincibleParticle", effects);
        Transform broken = Make("broken", rig.transform).transform;
        Make("pieces", broken, typeof(ParticleSystem));
        Make("dibeiji", rig.transform, typeof(ParticleSystem));

        var manager = Add<StackBall_GameManager>("GameManager", null);
        manager.GamePanel = gamePanel.gameObject;
        manager.FailPanel = failPanel.gameObject;
        manager.PassPanel = passPanel.gameObject;
        manager.RivivePanel = rivivePanel;
        manager.player_ball = rig.gameObject;
        manager.isAds = ads;
        reviveBtn.onClick.AddListener(manager.OnRiviveGame);
    }

    /// <summary>The prefab Stack_N: a floor of n segments tagged "color", each turned k * 360 / n.</summary>
    static Func<Transform> Stack(int n, Material material) => () =>
    {
        var floor = new GameObject("Stack");
        for (int k = 0; k < n; k++)
        {
            GameObject segment = Make("segment" + k, floor.transform, typeof(MeshRenderer), typeof(Rigidbody), typeof(MeshCollider));
            segment.tag = "color";
            segment.GetComponent<MeshRenderer>().material = material;
            segment.GetComponent<Rigidbody>().isKinematic = true;
            segment.transform.rotation = Quaternion.Euler(0, k * 360f / n, 0);
        }
        floor.AddComponent<StackBall_FloorCol>();
        return floor.transform;
    };
}
