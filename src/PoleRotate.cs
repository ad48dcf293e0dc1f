/*
 * Spins the object about its vertical axis at rotationSpeed degrees per second until the game is
 * over.
 */
using UnityEngine;

public class PoleRotate : MonoBehaviour
    {
    public float rotationSpeed;
    
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
        {
        if (GameManager.Instance.GameOver == false)
            {
            transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
            }
        }
    }
