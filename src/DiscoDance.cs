/*
 * Fades a Light's colour from color0 to color1 and back, taking duration seconds each way.
 */
using UnityEngine;

public class DiscoDance : MonoBehaviour
{
    public Light lt; 
    void Start()
    {
        lt = GetComponent<Light>();
    }
    
    public float duration = 1.0F;
    public Color color0 = Color.red;
    public Color color1 = Color.blue;
    

    // Update is called once per frame
    void Update()
    {
        // Example: duration 2 and time 3 give PingPong 1, so t is 0.5.
        float t = Mathf.PingPong(Time.time, duration) / duration;
        lt.color = Color.Lerp(color0, color1, t);
   
    }
}
