using UnityEngine;

public class ComboTxtScript : MonoBehaviour
{
    // OnEnable is called each time the object becomes active
    float time;
    /// <summary>
    /// Records activation time, so the text hides itself 2 seconds after each enable.
    /// </summary>
    void OnEnable()
    {
        time = Time.time;
    }

   float scale = 1;
    // Update is called once per frame
    void Update()
    {
        // Grows at 2 per second and snaps back at 1.5, which gives one pulse about every 0.25 s.
        scale += Time.deltaTime * 2;
        transform.localScale = new Vector3(scale,scale,1);
        if(scale > 1.5f)
        {
            scale = 1;
        }
        if (Time.time - time >= 2)
        {
            gameObject.SetActive(false);
        }
        
    }
}
