using UnityEngine;

public class MoveRight : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.right * Time.deltaTime * 2f);
        Vector3 pos = transform.position;
        // Past x = 7 the object jumps to -7; it moves 2 units per second.
        if (pos.x > 7f)
        {
            pos.x = -7f;
            transform.position = pos;
        }

    }
}
