/*
 * Drives a creature that rises when a message arrives on the ship_info channel, opens its mouth,
 * eats items thrown at it, and then sinks again. Receive raises it and plays the open animation.
 * Feed switches to the watching eyes and arms a throw counter. Update then throws one random item
 * toward the mouth every FEED_INTERVAL seconds, up to ten throws. After the last throw it chains
 * DOTween sequences that close the mouth, blush, scatter hearts, sink the body, call the done
 * callback and send an apples message to monster.
 */
using UnityEngine;
using DG.Tweening;
using static ObserverEngine;

public class FishGod : MonoBehaviour, ObserverListener
{
    public GameObject mouthPos;

    public GameObject[] applePrefab;
    public GameObject happyPrefab;
    public BuildingInteractionIcon icon;

    public GameObject eyeLooks;
    public GameObject eyeNormal;
    public GameObject blush;
    public GameObject overlay;
    /// <summary>
    /// Resting height for the idle eye bob; Feed overwrites it with the raised height of the
    /// watching eyes once their tween ends.
    /// </summary>
    private float baseEyeY;

    /// <summary>
    /// The height the body rises to; the hidden position is 200 units below it.
    /// </summary>
    private float baseFishY;

    private bool feeding;

    private bool eyeMoveEnabled;

    public BasicAnimation openAnimation;
    public BasicAnimation closeAnimation;

    /// <summary>
    /// Throws still to make. Feed caps this at ten, while doneAmount keeps the uncapped request for
    /// the final message.
    /// </summary>
    private int amount;
    private const float FEED_INTERVAL = 0.3f;

    /// <summary>
    /// Countdown to the next throw, carried over from any earlier feeding; at its starting value of
    /// zero the first throw comes on the next frame.
    /// </summary>
    private float lastFeed;

    public delegate void DoneFeed();

    private int doneAmount;

    private Vector3 fromPos;

    private DoneFeed doneFeed;

    /// <summary>
    /// Set once the opening animation has finished; it gates the idle eye bob.
    /// </summary>
    private bool appeared;


    // Use this for initialization
    void Awake()
    {
        baseEyeY = eyeNormal.transform.position.y;

        baseFishY = this.transform.position.y;

        // The body starts 200 units below its resting height so Receive can raise it into view.
        this.transform.position = new Vector3(this.transform.position.x, baseFishY - 200, this.transform.position.z);

        blush.gameObject.SetActive(false);

        // Registering in Awake means a ship_info message sent before Start still triggers the
        // rise.
        SingletonTemplate<ObserverEngine>.instance.AddListener("ship_info", this);
    }

    const float FISH_APPEAR_TIME = 2f;
    void Start()
    {
        icon.gameObject.SetActive(false);
        this.transform.position = new Vector3(this.transform.position.x, baseFishY - 200, this.transform.position.z);

        
    }

    // Update is called once per frame
    void Update()
    {
        if (feeding && amount > 0)
        {
            lastFeed -= Time.deltaTime;
            // One throw per FEED_INTERVAL, so ten throws span about 2.7 seconds.
            if (lastFeed <= 0)
            {
                lastFeed = FEED_INTERVAL;
                amount -= 1;
                GameObject relevantProjectile = IxnenexPoolManager.Create(applePrefab[Random.Range(0, applePrefab.Length)], fromPos, Quaternion.identity);
                FeedingApple fa = relevantProjectile.GetComponent<FeedingApple>();

                // Each item flies from the Feed origin to the mouth in 0.9 s. The closing chain
                // below waits the same 0.9 s, so the last item arrives before the mouth closes.
                fa.Init(mouthPos.transform.position, 0.9f);
                MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.throwSound, 0.95f, 1.05f);

                if (amount == 0)
                {

                    feeding = false;
                    // Closing chain: lower the eyes and close the mouth, blush half a second after
                    // the close animation ends, scatter hearts a quarter second later, then sink
                    // and report two seconds after that.
                    DOTween.Sequence().AppendInterval(0.9f).OnComplete(() =>
                    {

                        eyeLooks.transform.DOMoveY(eyeLooks.transform.position.y - 2, FISH_APPEAR_TIME / 4);
                        MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.openMouth, 1, 1);

                        overlay.gameObject.SetActive(false);

                        closeAnimation.enabled = true;

                        DOTween.Sequence().AppendInterval(closeAnimation.animTime * openAnimation.animationParts.Length).OnComplete(()=>
                        {
                            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
                            {
                                blush.gameObject.SetActive(true);
                                MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.successSound, 1);

                                DOTween.Sequence().AppendInterval(0.25f).AppendCallback(() =>
                                {

                                    Sequence seq = DOTween.Sequence();
                                    // Eight bursts 0.1 s apart with two hearts each, sixteen
                                    // hearts in all.
                                    for (int x = 0; x < 8; x++)
                                        seq.AppendInterval(0.1f).AppendCallback(() =>
                                        {
                                            for (int y = 0; y < 2; y++)
                                            {
                                                // The angle is a whole degree from -90 to 89,
                                                // measured from straight up because sin gives x and
                                                // cos gives y. Hearts therefore spread over the
                                                // upper half, 80 to 120 units from the mouth.
                                                float outfacingAngle = (Random.Range(-90, 90)) * Mathf.Deg2Rad;

                                                float dist = Random.Range(80f, 120f);
                                                float toX = Mathf.Sin(outfacingAngle) * dist;
                                                float toY = Mathf.Cos(outfacingAngle) * dist;
                                                GameObject heart = IxnenexPoolManager.Create(happyPrefab, mouthPos.transform.position + new Vector3(toX, toY), Quaternion.identity);
                                            }
                                        });

                                }).AppendInterval(2).OnComplete(() =>
                                {
                                        MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.disappearRumble, 1, 1);
                                        // Sinks back to the hidden height over two seconds, then
                                        // runs the caller's callback and broadcasts the amount.
                                        this.transform.DOMoveY(baseFishY - 200, FISH_APPEAR_TIME).SetEase(Ease.OutSine).OnComplete(() => {
                                            if (doneFeed != null)
                                                doneFeed();

                                            ObserverMessage om = new ObserverMessage("apples");
                                            // doneAmount is the uncapped request, so feeding 25
                                            // reports 25 even though only 10 items were thrown.
                                            om.data[0] = doneAmount;
                                            SingletonTemplate<ObserverEngine>.instance.SendGameMessage("monster", om);
                                        });

                                });
                            });
                        });
                    });
                }
            }
        }
        else if(!feeding && appeared)
        {
            // The eyes bob up to one unit around baseEyeY, with one cycle about every 3.1 s. Real
            // time is used, so Time.timeScale does not affect the bob.
            eyeNormal.transform.position = new Vector3(eyeNormal.transform.position.x, baseEyeY + Mathf.Sin(Time.realtimeSinceStartup * 2));
        }

    }

    /// <summary>
    /// Starts a feeding run by storing the callback and the full amount and hiding the icon. The
    /// watching eyes are then raised 2 units over half a second, and Update does the throwing.
    /// </summary>
    public void Feed(Vector3 _from, int _amount, DoneFeed _doneFeed)
    {
        doneFeed = _doneFeed;
        doneAmount = _amount;

        icon.gameObject.SetActive(false);

        amount = Mathf.Min(_amount, 10);
        feeding = true;
        fromPos = _from;
        eyeNormal.gameObject.SetActive(false);
        eyeLooks.gameObject.SetActive(true);
        eyeLooks.transform.DOMoveY(eyeLooks.transform.position.y + 2, FISH_APPEAR_TIME / 4).OnComplete(() =>
        {
            eyeMoveEnabled = true;
            baseEyeY = eyeLooks.transform.position.y;
        });
    }

    /// <summary>
    /// Ignores the message content. The body rises over two seconds, with the rumble half a second
    /// in, then waits one second. It then shows the icon and plays the open animation. After that
    /// animation's length it stops the animation, shows the overlay and enables the idle bob.
    /// </summary>
    public void Receive(ObserverMessage message)
    {
        DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
        {
            MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.appearRumble, 1, 1);
        });
        this.transform.DOMoveY(baseFishY, FISH_APPEAR_TIME).SetEase(Ease.InSine).OnComplete(() =>
        {
            DOTween.Sequence().AppendInterval(1).OnComplete(() =>
            {
                openAnimation.enabled = true;
                icon.gameObject.SetActive(true);
                icon.FadeIn();
                MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.openMouth, 1, 1);

                DOTween.Sequence().AppendInterval(openAnimation.animTime * openAnimation.animationParts.Length).OnComplete(() =>
                {                    
                    openAnimation.enabled = false;
                    overlay.gameObject.SetActive(true);
                    appeared = true;
                });
            });
        });
    }
}
