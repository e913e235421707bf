/*
 * Builds the game scene or the SDK demo scene by creating objects, attaching components and
 * filling their public fields. It keeps a map from each button's name to the behaviour whose
 * method of that name a click calls. Both builders start with Engine.Clear, so the objects, frame
 * count, time and input of an earlier scene are gone. Neither builder runs a frame, so the
 * scripts' Awake and Start come at the first Engine.Frame. Click and Type stand in for a tap and a
 * finished edit, and Show lists what is active for the host to print.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Lays out the game scene and the SDK demo scene as the editor would have wired them.
public class Scene
{
    /// <summary>
    /// The key is the button object's name, which is also the name of the public parameterless
    /// method that Click invokes on the target. Registering a name again replaces the entry.
    /// </summary>
    public Dictionary<string, (Button button, MonoBehaviour target)> buttons = new Dictionary<string, (Button, MonoBehaviour)>();

    public static Scene Game()
    {
        Engine.Clear();
        Scene s = new Scene();
        GameObject canvas = new GameObject("Canvas");
        GameObject results = s.Child("ResultPanel", canvas);
        // With the panel inactive, its texts and its ShowInterstitial button are inactive in the
        // hierarchy. Until the panel is activated, Click reports that button as not on the screen
        // and Show leaves these objects out.
        results.SetActive(false);
        GameObject songs = s.Child("SongChoicePanel", canvas);

        Manager manager = new GameObject("Manager").AddComponent<Manager>();
        manager.canvas = canvas;
        manager.scoreTxt = s.Text("scoreTxt", canvas, "");
        // Two texts whose names differ only in case: scoreTxt on the canvas and ScoreTxt on the
        // results panel. Find compares names exactly, so they are told apart.
        manager.ScoreTxt = s.Text("ScoreTxt", results, "");
        manager.MissedNotes = s.Text("MissedNotes", results, "");
        manager.Accuracy = s.Text("Accuracy", results, "");
        manager.Rating = s.Text("Rating", results, "");
        manager.FastTxt = s.Text("FastTxt", canvas, "");
        manager.AdText = s.Text("AdText", results, "");
        manager.ComboTxt = s.Text("ComboTxt", canvas, "").gameObject;
        manager.ComboTxt.AddComponent<ComboTxtScript>();
        manager.ComboTxt.SetActive(false);
        // Both musical notes are templates kept out of Engine.objects, so only copies made from
        // them ever get frames.
        manager.musicalNotes = new[] { Prefab("MusicalNote"), Prefab("MusicalNote2") };
        foreach (GameObject n in manager.musicalNotes)
        {
            n.AddComponent<FinalNoteMove>();
        }

        Player player = new GameObject("Player").AddComponent<Player>();
        player.gameObject.AddComponent<Collider>();
        // The player starts in the lane at x 1.5. The lane test moves it in steps of 1.5 between
        // -1.5 and 4.5.
        player.transform.position = new Vector3(1.5f, 0.5f, 1);
        manager.player = player.gameObject;
        player.Manager = manager.gameObject;
        player.Guitarist = new GameObject("Guitarist");
        player.Dancer = new GameObject("Dancer");
        // The dancer's animator starts disabled; the catch test expects a caught note to enable
        // it.
        player.Dancer.AddComponent<Animator>().enabled = false;
        player.Dancer.AddComponent<SpriteRenderer>();
        player.perfectTxt = s.Text("perfectTxt", canvas, "Perfect!").gameObject;
        player.perfectTxt.AddComponent<perfectTxtScript>();
        player.perfectTxt.AddComponent<Animator>();
        player.ResultPannel = results;
        player.thingsToHide = new[] { player.Guitarist, new GameObject("Stage") };

        SpawnNotes spawner = new GameObject("Spawner").AddComponent<SpawnNotes>();
        spawner.SongChoicePannel = songs;
        spawner.resultPanel = results;
        spawner.Player = player.gameObject;
        spawner.Manager = manager.gameObject;
        spawner.clips = new AudioClip[8];
        string[] names = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven" };
        for (int i = 0; i < 8; i++)
        {
            // Clip i holds (3 + i) * 1000 mono samples at 1000 Hz, so it lasts 3 + i seconds: Zero
            // lasts 3 s and Seven lasts 10 s. The button named for i calls the spawner method of
            // that name.
            spawner.clips[i] = AudioClip.Create("Song " + i, (3 + i) * 1000, 1, 1000, false);
            s.Button(names[i], songs, spawner);
        }
        spawner.note = Prefab("Note");
        // The tag is set on the template, but the template is not in Engine.objects, so
        // FindGameObjectsWithTag only ever returns spawned copies.
        spawner.note.tag = "note";
        spawner.note.AddComponent<Note>();
        spawner.note.AddComponent<AudioSource>();
        spawner.note.AddComponent<MeshRenderer>();
        spawner.note.AddComponent<Collider>();
        s.Button("ChooseSong", canvas, spawner);
        s.Button("reset", canvas, spawner);
        s.Button("ShowInterstitial", results, player);
        s.Button("ShowMoreGames", canvas, player);
        s.Button("ExitSdk", canvas, player);

        GameObject light = new GameObject("Light");
        light.AddComponent<Light>();
        light.AddComponent<DiscoDance>();
        return s;
    }

    public static Scene Demo()
    {
        Engine.Clear();
        Scene s = new Scene();
        ApptuttiSDKDemo demo = new GameObject("ApptuttiSDKDemo").AddComponent<ApptuttiSDKDemo>();
        // The input field gets no Text component, so Show lists it by name only.
        demo.productIdField = new GameObject("productIdField").AddComponent<InputField>();
        demo.goldText = s.Text("goldText", null, "");
        demo.bannerAdButton = s.Button("BannerAd", null, demo);
        demo.interstitialAdButton = s.Button("InterstitialAd", null, demo);
        demo.videoAdButton = s.Button("VideoAd", null, demo);
        demo.moreGameButton = s.Button("ShowMoreGame", null, demo);
        foreach (string name in new[] { "BuyOneGold", "Buy", "InitializeButton", "ExitButton" })
        {
            s.Button(name, null, demo);
        }
        return s;
    }

    /// <summary>
    /// The GameObject constructor adds every object to Engine.objects. Removing the template keeps
    /// it out of frames, trigger checks, Find and Show, while Instantiate can still copy its
    /// components.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        Engine.objects.Remove(prefab);
        return prefab;
    }

    GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        // A null parent leaves the object at the root, so it is active whenever its own flag is
        // set.
        child.transform.parent = parent?.transform;
        return child;
    }

    Text Text(string name, GameObject parent, string text)
    {
        Text t = Child(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    Button Button(string method, GameObject parent, MonoBehaviour target)
    {
        Button button = Child(method, parent).AddComponent<Button>();
        buttons[method] = (button, target);
        return button;
    }

    public GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

    /// <summary>
    /// An unregistered name throws KeyNotFoundException. GetMethod only finds public methods, and a
    /// button under an inactive parent counts as off screen.
    /// </summary>
    public void Click(string method)
    {
        (Button button, MonoBehaviour target) = buttons[method];
        if (button.gameObject.activeInHierarchy)
        {
            target.GetType().GetMethod(method).Invoke(target, null);
        }
        else
        {
            Console.WriteLine(method + " is not on the screen");
        }
    }

    public void Type(string text)
    {
        InputField field = Find("productIdField").GetComponent<InputField>();
        field.text = text;
        // The text is set before onEndEdit fires, as when an edit is finished. Only the demo scene
        // has productIdField.
        field.onEndEdit.Invoke(text);
    }

    public string Show()
    {
        List<string> shown = new List<string>();
        foreach (GameObject o in Engine.objects)
        {
            Text text = o.GetComponent<Text>();
            if (o.activeInHierarchy)
            {
                // Objects appear in creation order. A text that is enabled and non-empty adds its
                // text in quotes, for example perfectTxt "Perfect!".
                shown.Add(text != null && text.enabled && text.text != "" ? o.name + " \"" + text.text + "\"" : o.name);
            }
        }
        string screen = "[" + Time.time.ToString("0.00") + " s] " + string.Join(", ", shown);
        GameObject player = Find("Player");
        // Only the game scene has a Player, so only it adds this second line.
        if (player != null)
        {
            Color c = Find("Light").GetComponent<Light>().color;
            // Counts tagged notes with a positive speed; the tests treat a speed of 0 as a note
            // that was caught.
            int coming = Array.FindAll(GameObject.FindGameObjectsWithTag("note"), n => n.GetComponent<Note>().speed > 0).Length;
            screen += "\nplayer x " + player.transform.position.x + ", guitarist faces "
                + (Find("Guitarist").transform.rotation.eulerAngles.y == 180 ? "left" : "right")
                + ", notes on the way " + coming + ", light " + c.r.ToString("0.00") + " " + c.g.ToString("0.00") + " " + c.b.ToString("0.00");
        }
        return screen;
    }
}
