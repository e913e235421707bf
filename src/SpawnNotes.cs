/*
 * Runs a song round. Once Manager.startPlaying is set and a song is chosen, Update spawns one note
 * per tempo seconds in a random lane, each carrying the matching slice of the chosen clip as its
 * sound. Each pass through the clip shortens tempo. When enough notes have been made, the round
 * ends, results are shown and the song panel returns. The numbered button methods pick a clip and
 * start the round through PlayClip, which also clears the Manager's score and misses.
 */
using UnityEngine;

public class SpawnNotes : MonoBehaviour
{
    public GameObject SongChoicePannel;
    public AudioClip[] clips;
    float totalNumberofNotes;
    public int clipIndex;
    public GameObject resultPanel, Player;
    float t;
    public float tempo = 1;
    
    
    public GameObject note;
    float startOfClip;
    public bool songChosen = true;
    public int notesMade;
    public int notesMissed;
    public int fast;

    public GameObject Manager;

    void Start()
    {
        songChosen = false;
        notesMade = 0;
        startOfClip = 0;
        
        Player.GetComponent<Player>().ShowBanner();
        Manager.GetComponent<Manager>().FastTxt.text = "";
    }

    AudioClip MakeSubclip(AudioClip clip, float start,
                      float stop)
    {
        /* Create a new audio clip */
        int frequency = clip.frequency;
        // Example: a 44100 Hz clip with start 2 and stop 3.1 gives 48510 samples per channel, read
        // from sample offset 88200 of the original clip.
        float timeLength = stop - start;

        float samplesLength = frequency * timeLength;

        AudioClip newClip = AudioClip.Create(clip.name + "-sub",
                                         (int)samplesLength, clip.channels, frequency, false);

        /* Create a temporary buffer for the samples */
        float[] data = new float[(int)samplesLength * clip.channels];

        /* Get the data from the original clip */
        clip.GetData(data, (int)(frequency * start));

        /* Transfer the data to the new clip */
        newClip.SetData(data, 0);

        /* Return the sub clip */
        return newClip;
    }

    public void reset()
    {
        // Returns tempo to 1 and clears the speed-up count, its label and the combo flags before
        // another round.
        fast = 0;
        tempo = 1f;
        Manager.GetComponent<Manager>().FastTxt.text = "";

        Manager.GetComponent<Manager>().combo = false;
        Manager.GetComponent<Manager>().combo3 = false;
}
    public void SongNotChosen()
    {

        songChosen = false;
    }
    void Update()
    {
        if (Manager.GetComponent<Manager>().startPlaying && songChosen)
        {
            SongChoicePannel.SetActive(false);


            t += Time.deltaTime;
            // At most one note spawns per frame, since t is reset to 0 after each. With a 20 s
            // clip the cap is 20*3+4 = 64, compared here against notesMade * tempo.
            while (t >= tempo && notesMade * tempo < clips[clipIndex].length * 3 + 4)
            {
                float[] LaneSet = { -1.5f, 0f, 1.5f, 3f, 4.5f };
                int Spawnpos = Random.Range(0, LaneSet.Length);
                Vector3 SpawnSpot = new Vector3(LaneSet[Spawnpos], 0.5f, 27.666666f);

                GameObject n = Instantiate(note, SpawnSpot, Quaternion.identity);
                n.GetComponent<Note>().Manager = Manager;
                // Each slice runs 0.1 s longer than the tempo step, so the sounds of consecutive
                // notes overlap slightly.
                n.GetComponent<AudioSource>().clip = MakeSubclip(clips[clipIndex], startOfClip, startOfClip + tempo + 0.1f);

                notesMade++;
                startOfClip += tempo;
                t = 0;

                // When the next slice would run past the clip's end, tempo drops by 0.15, to no
                // less than 0.1, and the slices restart from 0. Example: tempo 1 with a 20 s clip
                // triggers after 19 notes and gives tempo 0.85.
                if (startOfClip + tempo >= clips[clipIndex].length || startOfClip + tempo >= 2 * clips[clipIndex].length)
                {
                    tempo = Mathf.Max(tempo - 0.15f, 0.1f);
                    startOfClip = 0;
                    fast++;
                }
            }
            // fast counts speed-ups. Only the first two set a label, and later ones keep the
            // second label.
            if (fast == 1)
            {
                Manager.GetComponent<Manager>().FastTxt.text = "快速 !";
            }
            else if (fast == 2)
            {
                Manager.GetComponent<Manager>().FastTxt.text = " 超快速 ! ";
            }
            // The round ends after clip length*3+4 notes, for example 64 for a 20 s clip.
            if (notesMade >= clips[clipIndex].length * 3 + 4)
            {
                
                ChooseSong();
                startOfClip = 0;
                songChosen = false;
                SongChoicePannel.SetActive(true);
                this.Manager.GetComponent<Manager>().notesplayed = 3 * (notesMade) + 4;
                
                resultPanel.SetActive(true);
                Manager.GetComponent<Manager>().notesplayed = 3 * (int)clips[clipIndex].length;
                Manager.GetComponent<Manager>().showResults = true;
                
                // Notes still in flight are destroyed so they cannot count as misses after the
                // round.
                GameObject[] notes = GameObject.FindGameObjectsWithTag("note");
                foreach(GameObject n in notes)
                {
                    Destroy(n);
                }
                notesMade = 0;
            }

        }
    }

    public void ChooseSong()
    {
        songChosen = false;
        GameObject[] notes = GameObject.FindGameObjectsWithTag("note");
        foreach (GameObject n in notes)
        {
            Destroy(n);
        }

        SongChoicePannel.SetActive(true);

        // Clearing start here leaves Manager.startPlaying as it was; spawning stops because
        // songChosen is false.
        Manager.GetComponent<Manager>().start = false;
        notesMade = 0;
    }

    public void SongChosen()
    {
        songChosen = true;
    }
    public void Zero()
    {
        clipIndex = 0;
        PlayClip();
    }    
    public void One()
    {
        clipIndex = 1;
        PlayClip();
    }    
    public void Two()
    {
        clipIndex = 2;
        PlayClip();
    }
    public void Three()
    {
        clipIndex = 3;
        PlayClip();
    }
    public void Four()
    {
        clipIndex = 4;
        PlayClip();
    }   
    public void Five()
    {
        clipIndex = 5;
        PlayClip();
    }    
    public void Six()
    {
        clipIndex = 6;
        PlayClip();
    }    
    public void Seven()
    {
        clipIndex = 7;
        PlayClip();
    }

    void PlayClip()
    {
        Manager.GetComponent<Manager>().start = true;
        t = 0;
        SongChoicePannel.SetActive(false);
        songChosen = true;
        // A new round clears score and misses but not tempo or fast; reset clears those.
        Manager.GetComponent<Manager>().missednotes = 0;
        Manager.GetComponent<Manager>().score = 0;
    }

}
