/*
 * Raises OnHitPlayer with the other object whenever a collider tagged Player enters this 2D
 * trigger.
 */
using System;
using UnityEngine;

public class Result_killObj : MonoBehaviour
{
    public event Action<GameObject> OnHitPlayer = (a) => { };

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && OnHitPlayer != null)
        {
            OnHitPlayer(other.gameObject);
        }
    }
}
