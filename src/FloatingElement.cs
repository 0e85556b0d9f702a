/*
 * Moves a sprite at a random constant velocity inside a rectangle set by a parallax background,
 * and sends it back in from a border with a new velocity once it leaves that rectangle.
 * GenerateNew and PreGenerate store the rectangle's corners and call Init, which picks the speeds
 * and may mirror the sprite. PreGenerate also returns a horizontal spacing value.
 */
using UnityEngine;

public class FloatingElement : MonoBehaviour, ParallaxBackground.BGElement
{
    private float dx, dy;
    public float emptySpaceRangeMin, emptySpaceRangeMax;
    Vector2 topLeftMoveBorder;
    Vector2 bottomRightMoveBorder;

    public float minDx, maxDx, minDy, maxDy;

    private SpriteRenderer sr;
    public bool turnsToMatchMoveDirection;

    public bool randomSign = true;

    public void Init()
    {
        sr = GetComponent<SpriteRenderer>();
        if (randomSign) {
            // Each axis gets its own random sign, so a range of 1 to 3 can give a value such as
            // -2.4.
            dx = Util.RandomSign() * Random.Range(minDx, maxDx);
            dy = Util.RandomSign() * Random.Range(minDy, maxDy);
        } else {
            dx = Random.Range(minDx, maxDx);
            dy = Random.Range(minDy, maxDy);
        }
        if (turnsToMatchMoveDirection)
        {
            // The sprite is mirrored only when it moves left faster than 0.5. Slow leftward movers
            // and all rightward movers keep their normal facing.
            if (dx < -0.5f)
            {
                sr.transform.localScale = new Vector3(-1, 1);
            } else
            {
                sr.transform.localScale = new Vector3(1, 1);
            }
        }
    }

    public void GenerateNew(ParallaxBackground parent, Vector2 topLeft, Vector2 bottomRight)
    {
        topLeftMoveBorder = topLeft;
        bottomRightMoveBorder = bottomRight;
        Init();
    }

    public float PreGenerate(ParallaxBackground parent, Vector2 topLeft, Vector2 bottomRight)
    {
        topLeftMoveBorder = topLeft;
        bottomRightMoveBorder = bottomRight;
        Init();
        // The sprite's rect width is in pixels, and the random gap from the empty-space range is
        // added to it.
        return sr.sprite.rect.width + Random.Range(emptySpaceRangeMin, emptySpaceRangeMax);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(dx * Time.deltaTime, dy * Time.deltaTime, 0);
        // topLeft.y is the upper bound and bottomRight.y the lower bound. An axis counts as out of
        // bounds only when the element has crossed the border it is moving toward.
        if ((dx > 0 && transform.position.x > bottomRightMoveBorder.x) || (dx < 0 && transform.position.x < topLeftMoveBorder.x) || (dy > 0 && transform.position.y > topLeftMoveBorder.y) || (dy < 0 && transform.position.y < bottomRightMoveBorder.y))
        {
            // Init runs first so that the new dx chooses which corner the element comes back in
            // from.
            Init();
            // out of bounds
            if (dx > .5)
            {
                transform.position = new Vector3(topLeftMoveBorder.x, topLeftMoveBorder.y, transform.position.z);
            } else if (dx < -.5)
            {
                transform.position = new Vector3(bottomRightMoveBorder.x, bottomRightMoveBorder.y, transform.position.z);
            } else
            {
                // When horizontal speed is between -0.5 and 0.5, a random corner is used. The y
                // value set here is replaced below.
                if (Util.RandomSign() < 0)
                {
                    transform.position = new Vector3(bottomRightMoveBorder.x, bottomRightMoveBorder.y, transform.position.z);
                } else
                {
                    transform.position = new Vector3(topLeftMoveBorder.x, topLeftMoveBorder.y, transform.position.z);
                }
            }
            // Slow vertical movers get a random height; faster ones start on the border they move
            // away from.
            if (Mathf.Abs(dy) < 1)
            {
                transform.position = new Vector3(transform.position.x, Random.Range(bottomRightMoveBorder.y, topLeftMoveBorder.y), transform.position.z);
            } else
            {
                transform.position = new Vector3(transform.position.x, dy > 0 ? bottomRightMoveBorder.y : topLeftMoveBorder.y, transform.position.z);
            }
        }
    }
}
