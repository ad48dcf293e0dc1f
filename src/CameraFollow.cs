/*
 * Each frame after movement, the camera is placed 3 units above the ball at x 0, and its audio is
 * muted once the game is over.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform Player;
    private AudioSource audio;




    void Start()
        {
        audio = GetComponent<AudioSource>();
        }
    void LateUpdate()
        {
        if (GameManager.Instance.GameOver == true)
            {
            audio.mute = true;
            }
        Vector3 cameraPos = new Vector3(0, Player.position.y+3, transform.position.z);

            transform.position = cameraPos;

            
        }


    }
