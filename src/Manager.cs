/*
 * Holds the shared score, combo flags and result texts for the game. Player, Note and SpawnNotes
 * set start, combo, combo3, showResults and the counters, or call Score and ZeroPerfect. Update
 * turns those flags into the points multiplier each frame and refreshes the on-screen texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
    public GameObject[] notes;
    // Start is called before the first frame update
    public static Manager instance;
    /// <summary>
    /// start is set when a song is picked; startPlaying follows it once and is not cleared in this
    /// class.
    /// </summary>
    public bool start = false;
    public GameObject[] musicalNotes;
    public bool startPlaying = false;
    public Note note;



    public int score;
    public Text scoreTxt;

    public GameObject ComboTxt;
    public bool combo = false;
    public bool combo3 = false;
    public GameObject player;
    private Text combotext;
    public GameObject canvas;

    public bool showResults;
    public Text ScoreTxt, MissedNotes, Accuracy, Rating, FastTxt, AdText;

    public int notesplayed;
    public int missednotes;
    int pointsScored = 1;
    void Start()
    {
        combotext = ComboTxt.GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        scoreTxt.text = "得分 :" + score.ToString();
        // combo is checked before combo3, so if both are true the multiplier is 2.
        if(combo == true)
        {
            Combo();
        }
        else if(combo3 == true)
        {
            Combo3();
        }
        else
        {
            NoCombo();
        }
        if(startPlaying == false && start == true)
        {
            startPlaying = true;
        }
        if(showResults)
        {
            ShowResults();
        }
    }
    void ShowResults()
    {
        ScoreTxt.text = score.ToString();
        MissedNotes.text = missednotes.ToString();
        // The arithmetic is integer: score 30 with notesplayed 102 gives 1020 / 102 = 10, minus 3,
        // shown as "7 %".
        Accuracy.text = ((34 * score) / notesplayed - 3).ToString() + " %";
        Rating.text = notesplayed.ToString();
    }

    public void Score()
    {
        // Adds the multiplier set by the last Update, so a hit counts 1, 2 or 3 points.
        score += pointsScored ;
    }
    public void Combo()
    {
        combotext.text = " X 2";
        ComboTxt.SetActive(true);
        pointsScored = 2;
    }
    public void Combo3()
    {
        combotext.text = " X 3";
        ComboTxt.SetActive(true);
        pointsScored = 3;
    }
    public void NoCombo()
    {
        pointsScored = 1;
    }
    public void ZeroPerfect()
    {
        player.GetComponent<Player>().PerfectHit = 0;
    }
}
