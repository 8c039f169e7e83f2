// The start, doing Unity's part: it builds the scenes, hands the typed commands to the scripts and
// runs the frames.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using TMPro;

public static class Program
{
    /// <summary>
    /// Reads one command per input line until input ends or a quit is requested, and prints the
    /// status line that Step returns for each.
    /// </summary>
    static void Main(string[] args)
    {
        AddScenes(Array.IndexOf(args, "--controller") >= 0);
        // This must follow AddScenes, because LoadScene looks the name up among the registered
        // builders and, when it is missing, only logs an error and leaves the scene empty.
        SceneManager.LoadScene("Menu");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) Console.WriteLine(Step(line));
    }

    /// <summary>
    /// Builders are registered instead of objects because every LoadScene clears the scene and runs
    /// the builder again, so each load of Level starts with fresh objects and values.
    /// </summary>
    public static void AddScenes(bool controller)
    {
        SceneManager.build["Menu"] = () => Add<StartEnd_Handler>("Buttons");
        SceneManager.build["Level"] = () =>
        {
            Add<Light>("Directional Light");
            Add<StartEnd_Handler>("Buttons");
            // The bullet and enemy prefabs are built outside the scene, so Find, Count and the
            // frame loop ignore them. Only their copies, named Bullet(Clone) and Enemy(Clone), are
            // counted.
            GameObject bullet = new GameObject("Bullet", false) { layer = LayerMask.NameToLayer("Bullet") };
            bullet.AddComponent<Rigidbody>();
            Player_Controller player = Add<Player_Controller>("Player");
            player.gameObject.AddComponent<AudioSource>();
            (player.isPC, player.Seeds, player.PlantDelay, player.firepoint, player.bulletPrefab) = (!controller, 3, 30, player.gameObject, bullet);
            (player.ShotgunSound, player.soundEffects) = (new[] { new AudioClip("shotgun") }, new[] { new AudioClip("interact") });
            player.SeedCounter = Add<TextMeshProUGUI>("Seed Counter").gameObject;
            Camera_Follow follow = Add<Camera_Follow>("Main Camera", 0, 10, -10);
            follow.gameObject.AddComponent<Camera>();
            (follow.target, follow.offset) = (player.transform, follow.transform.position);
            Music_Controler music = Add<Music_Controler>("Music");
            music.gameObject.AddComponent<AudioSource>();
            music.audioClips = new[] { new AudioClip("day"), new AudioClip("market"), new AudioClip("night") };
            Enemy_Spawner spawner = Add<Enemy_Spawner>("Enemy Spawner");
            spawner.enemyPrefab = new GameObject("Enemy", false);
            spawner.spawnPoints = new[] { Add<Transform>("Spawn Point", -10, 0, 10), Add<Transform>("Spawn Point", 10, 0, 10) };
            Economy economy = Add<Economy>("Menu Manager");
            (economy.Money, economy.Rent, economy.RentDay) = (100, 50, new GameObject("Rent Day"));
            Time_Controller day = Add<Time_Controller>("Time Controller");
            (day.Player, day.Door, day.music_controler, day.MenuManager, day.enemy_spawner) = (player.gameObject, Add<Transform>("Door", 3).gameObject, music, economy.gameObject, spawner);
            (day.RentDay, day.Weather, day.DayText) = (economy.RentDay, new GameObject("Weather"), Add<TextMeshProUGUI>("Day Text").gameObject);
            day.DayText.GetComponent<TextMeshProUGUI>().text = "Monday";
            // Both start inactive, which also hides them from GameObject.Find. Economy only
            // charges the rent while RentDay is active.
            day.RentDay.SetActive(false);
            day.Weather.SetActive(false);
        };
    }

    // A new object in the scene, at its position, and its component T.
    static T Add<T>(string name, float x = 0, float y = 0, float z = 0) where T : Component, new()
    {
        // The constructor already gives every object a Transform, so for T = Transform the
        // existing one is returned rather than a second one that .transform would not point at.
        // For example, Add<Transform>("Door", 3) yields the door's own transform at (3, 0, 0).
        GameObject added = new GameObject(name);
        added.transform.position = new Vector3(x, y, z);
        return added.GetComponent<T>() ?? added.AddComponent<T>();
    }

    // One typed command, then one frame and the status line.
    public static string Step(string line)
    {
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] value = new float[3];
        // Only one to three words are accepted, and every word after the first must parse as an
        // invariant-culture number, read into value[1] and value[2], while value[0] stays 0.
        bool known = word.Length is > 0 and < 4;
        for (int i = 1; i < word.Length && known; i++) known = float.TryParse(word[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value[i]);
        InputAction.CallbackContext input = new(new Vector2(value[1], value[2]));
        StartEnd_Handler buttons = GameObject.Find("Buttons").GetComponent<StartEnd_Handler>();
        Player_Controller player = GameObject.Find("Player")?.GetComponent<Player_Controller>();
        // The key joins the command word with the word count, so "move 1 0" gives move3, while
        // "move 1" gives move2 and falls to the usage line without running a frame.
        switch (known ? word[0] + word.Length : "")
        {
            case "start1": buttons.StartGame(); break;
            case "quit1": buttons.QuitGame(); break;
            case "move3": player?.OnMove(input); break;
            case "mouse3": player?.OnMouseLook(input); break;
            case "stick3": player?.OnJoystickLook(input); break;
            case "interact1": player?.Interact(input); break;
            case "plant1": player?.Plant(input); break;
            case "shoot1": player?.Shoot(input); break;
            // wait S runs S × 60 extra frames: wait 0.5 runs 30 here plus the one below, 31 in
            // all.
            case "wait2": for (int frame = 0; frame < value[1] * 60; frame++) PlayerLoop.Frame(); break;
            default: return "usage: start | quit | move X Y | mouse X Y | stick X Y | interact | plant | shoot | wait S";
        }
        PlayerLoop.Frame();
        GameObject body = GameObject.Find("Player");
        string status = $"{Time.time:F2}s {SceneManager.activeScene}";
        // Facing is the heading in degrees from +z toward +x, so a forward of (1, 0, 0) reads 90.
        // In Menu there is no Player, so only the time and scene are shown.
        return body == null ? status : status + $" | player {body.transform.position} facing {MathF.Atan2(body.transform.forward.x, body.transform.forward.z) * 180 / MathF.PI:F0}"
            + $" | {Find<TextMeshProUGUI>("Seed Counter").text} | {Find<TextMeshProUGUI>("Day Text").text} phase {Find<Time_Controller>("Time Controller").Time_Phase}"
            + $" {Find<Light>("Directional Light").color} | camera {Camera.main.transform.position} | bullets {Count("Bullet(Clone)")} enemies {Count("Enemy(Clone)")} | money {Find<Economy>("Menu Manager").Money}";
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static int Count(string name) => GameObject.scene.FindAll(o => o.name == name).Count;
}
