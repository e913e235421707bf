using UnityEngine;
using UnityEngine.UI;

public class perfectTxtScript : MonoBehaviour
{
    public bool perfect;
    private Text txt;
    float t;
    // Start is called before the first frame update
    void Start()
    {
        txt = GetComponent<Text>();
        txt.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
     
        // Once flagged, the text appears after 0.15 s and hides at 0.5 s. A new perfect during
        // that window does not restart the timer.
        if (perfect)
        {
            t += Time.deltaTime;
            if (t >= 0.15f)
            {
                txt.enabled = true;
            }
            if (t >= 0.5f)
            {
                perfect = false;
                txt.enabled = false;
                t = 0;

            }
        }




    }

}
