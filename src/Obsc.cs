/*
 * An obstacle piece that breaks away when the ball touches it while the ball's color matches this
 * object's tag. Physics is enabled, it is pushed backward, and after 0.6 s of real time it is
 * deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Obsc : MonoBehaviour
{
    private Rigidbody rb;
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }
    void OnCollisionEnter(Collision collision)
        {
        if (collision.gameObject.tag == "ball" && BallControl.Instance.currentColor == gameObject.tag)
            {
            rb.useGravity = true;
            rb.isKinematic = false;
            rb.AddForce(Vector3.back * 10000);
            StartCoroutine("waitfordestroy");
            } 
            
        }
    IEnumerator waitfordestroy()
        {
        yield return new WaitForSecondsRealtime(0.6f);
        gameObject.SetActive(false);
        }
    }
