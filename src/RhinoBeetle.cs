/*
 * Moves an object in a wandering pattern. Every changeDirectionInterval seconds it picks one of
 * eight unit directions at random. Each frame it eases its current direction toward that target
 * and translates by it times moveSpeed. It then mirrors itself horizontally to face the way it is
 * moving. This runs in Update on every instance, and nothing in the class limits it to server or
 * client.
 */
using UnityEngine;
using Mirror;

public class RhinoBeetle : NetworkBehaviour
{
    public float moveSpeed = 3f;
    public float changeDirectionInterval = 2f;
    public float lerpSpeed = 5f;

    /// <summary>
    /// The diagonals are normalized so all eight entries have length 1, giving the same speed in
    /// every direction.
    /// </summary>
    private Vector2[] possibleDirections = new Vector2[]
    {
        Vector2.up,
        Vector2.down,
        Vector2.left,
        Vector2.right,
        new Vector2(1, 1).normalized,
        new Vector2(-1, 1).normalized,
        new Vector2(1, -1).normalized,
        new Vector2(-1, -1).normalized
    };

    /// <summary>
    /// Counts down the seconds until the next random direction is picked.
    /// </summary>
    private float timer;
    /// <summary>
    /// Starts at zero, so the object eases from rest toward its first target.
    /// </summary>
    private Vector2 currentDirection;
    private Transform characterTransform;
    private Vector2 targetDirection;
    private bool facingRight = true;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        timer = changeDirectionInterval;
        SetRandomDirection();
        characterTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        // The blend factor is lerpSpeed times the frame time; at 5 and 0.02 seconds, each frame
        // closes 10% of the gap, and Lerp clamps factors above 1.
        currentDirection = Vector2.Lerp(currentDirection, targetDirection, lerpSpeed * Time.deltaTime);
        characterTransform.Translate(currentDirection * moveSpeed * Time.deltaTime);

        timer -= Time.deltaTime;
        // On reset, any overshoot below zero is discarded rather than carried into the next
        // interval.
        if (timer <= 0)
        {
            SetRandomDirection();
            timer = changeDirectionInterval;
        }

        CheckFlip();
    }

    void SetRandomDirection()
    {
        int randomIndex = UnityEngine.Random.Range(0, possibleDirections.Length);
        targetDirection = possibleDirections[randomIndex];
    }

    void CheckFlip()
    {
        // An x of exactly 0 keeps the current facing, and the facingRight flag means the scale is
        // only written when the direction changes sign.
        if (currentDirection.x < 0 && facingRight)
        {
            // This sets the whole scale to unit size, replacing any other scale on the object.
            characterTransform.localScale = new Vector3(-1, 1, 1);
            facingRight = false;
        }
        else if (currentDirection.x > 0 && !facingRight)
        {
            characterTransform.localScale = new Vector3(1, 1, 1);
            facingRight = true;
        }
    }
}
