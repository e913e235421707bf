using UnityEngine;

public class FinalNoteMove : MonoBehaviour
{
   public float rotateSpeed = 50f;
   public float upSpeed = 4f;
    public float sideSpeed; 
    // Start is called before the first frame update
    void Start()
    {
        // Self-destructs after 4 seconds whatever its path.
        Destroy(gameObject, 4);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * rotateSpeed);
        // A new random side speed every frame makes it jitter rather than drift one way.
        sideSpeed = Random.Range(-4f, 4f);
        transform.Translate((Vector3.up * upSpeed + Vector3.right * sideSpeed) * Time.deltaTime);

    }

}
