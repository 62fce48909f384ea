/*
 * Moves an obstacle sideways at a fixed speed and sends it back whenever it passes either edge.
 */
using UnityEngine;

public class Butterface : BaseObstacle
{
    [SerializeField] private float speed = 0.5f;
    [SerializeField] private float maxX = 0.8f;

    private Rigidbody2D body;

    private void Start()
    {
        base.Start();
        // Turns the viewport fraction into a world X, so the edges sit at this X and its negative.
        maxX = Camera.main.ViewportToWorldPoint(new Vector3(maxX, 0, 0)).x;
        body = GetComponent<Rigidbody2D>();
        // Random.Range(0, 2) yields 0 or 1, so the factor is -1 or 1 and picks a random starting
        // direction.
        body.velocity = new Vector2(speed, 0) * (Random.Range(0, 2) * 2 - 1);
    }

    private void FixedUpdate()
    {
        if (transform.position.x <= -maxX)
        {
            body.velocity = new Vector2(speed, 0);
        }
        else if (transform.position.x >= maxX)
        {
            body.velocity = new Vector2(-speed, 0);
        }
    }
}
