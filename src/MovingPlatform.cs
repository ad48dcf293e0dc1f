using UnityEngine;

/// <summary>
/// Oscillates along x around its starting position while the run is live; freezes in place once the
/// game is over.
/// </summary>
public class MovingPlatform : MonoBehaviour
    {
    public float delta;
    public float speed;

    private Vector3 startPos;
    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
        {
        if (GameManager.Instance.GameOver == false)
            {
            Vector3 v = startPos;
            // Offset ranges from -delta to +delta; Time.time is shared, so platforms with equal
            // speed stay in phase.
            v.x += delta * Mathf.Sin(Time.time * speed);
            transform.position = v;
            }
            
        }
    }
