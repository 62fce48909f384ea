/*
 * A collectible coin. Touching a Player-tagged collider adds to both the saved and per-level coin
 * counts, while a background coroutine removes coins that leave the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour
{
    Coroutine visCheck;

    private void Start()
    {
        visCheck = StartCoroutine(VisbilityCheck());
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Player")
        {
            // Disabling the collider stops a second pickup during the collect animation.
            GetComponent<BoxCollider2D>().enabled = false;

            if(visCheck != null)
                StopCoroutine(visCheck);

            GameController.Instance.coinCount += 1;
            LevelManager.Instance.coinsGained += 1;
            if(GameController.Instance.sfx)
                GetComponent<AudioSource>().Play();

            GetComponent<Animator>().SetTrigger("Collected");
        }
    }

    IEnumerator VisbilityCheck()
    {
        LevelManager levelManager = LevelManager.Instance;
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        // Waits until the coin first becomes visible, then checks every two seconds until it
        // leaves view; leaving Play state also ends either loop and destroys it.
        while(!renderer.isVisible && levelManager.state == LevelManager.LevelState.Play)
        {
            yield return 0;
        }
        while(renderer.isVisible && levelManager.state == LevelManager.LevelState.Play)
        {
            yield return new WaitForSeconds(2f);
        }

        DestroyObject(gameObject);
    }

    private void Destroy()
    {
        DestroyObject(gameObject);
    }
}
