/*
 * Moves a note toward negative z at speed units per second. Once the note passes z = -10 without
 * being caught, it records a miss on the Manager object and destroys itself.
 */
using UnityEngine;

public class Note : MonoBehaviour
{
    // Start is called before the first frame update
    private Animator m_animator;
    public GameObject Manager;
    public float speed = 5f, Rspeed = 2f;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.forward  * -Time.deltaTime * speed );
        float posZ = transform.position.z;
        
        if (posZ < -10)
        {

            this.Manager.GetComponent<Manager>().scoreTxt.text = "You Missed!";
            // A miss costs one point, resets the perfect streak and adds one to missednotes.
            Manager.GetComponent<Manager>().score--;
            Manager.GetComponent<Manager>().ZeroPerfect();
            Manager.GetComponent<Manager>().missednotes++;   
            Destroy(this.gameObject);
        }
    }
}
