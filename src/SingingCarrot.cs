/*
 * Runs the singing-carrot memory minigame. SingMe starts step 0, and each later step generates a
 * note sequence one note longer. Update sings the sequence note by note, then switches to player
 * input, which arrives through RegisterInput. A step counts as matched when every answer equals
 * the sung note. After the last step the carrot bows, fireworks play, and reputation and resource
 * rewards scale with the matched count; the bow animation's end calls the completion callback.
 */
using UnityEngine;
using DG.Tweening;

public class SingingCarrot : MonoBehaviour, ObserverEngine.ObserverListener {
    public enum STATUS {
        WAITING,
        SINGING,
        WAITING_PLAYER_INPUT,
        DONE
    }
    public BuildingInteractionIcon icon;
    public BasicAnimation appearAnimation;
    public GameObject notePrefab;
    public Color[] colorCodes;
    int maxSongSteps;
    int currentSongStep = 0;
    public delegate void OnComplete();

    public AudioClip appearSound;
    public AudioClip hatSound;
    const int MAX_SEQUENCE_LENGTH = 6;
    public AudioClip[] carrotVoice;
    public AudioClip[] carrotVoiceAh;
    public AudioClip[] playerResponses;

    [HideInInspector]
    public int[] generatedSequence;
    public int[] answerSequence;

    public BasicAnimation miniCarrotsAppear;
    public BasicAnimation miniCarrotsLoop;
    public BasicAnimation miniCarrotsClap;

    public BasicAnimation singingAnim;
    public BasicAnimation eyeAnim;
    public BasicAnimation mistakeEyeAnim;
    public BasicAnimation bowAnim;
    public BasicAnimation idleAnim;
    public BasicAnimation afterBowIdleAnim;
    public BasicAnimation idleEyeAnim;

    public GameObject rewardPrefab;
    int matchedSongs;
    private const int REWARD_PER_SONG=5;

    /// <summary>
    /// Reward pools indexed by the faction's relationship level; each matched song draws one key at
    /// random from that row.
    /// </summary>
    public static string[][] POSSIBLE_REWARDS = {
        new string[]{"res_apple", "res_stone", "res_wood" },
        new string[]{"res_sand", "res_stone", "res_wood" },
        new string[]{"res_spices", "res_stone", "res_wood" },
        new string[]{"res_iron", "res_stone", "res_wood" }
    };
    const float NOTE_INTERVAL = 0.8f;
    const float PLAYER_NOTE_INTERVAL = 1f;
    /// <summary>
    /// Countdown to the next sung note, also used as the delay before the first note of a step.
    /// </summary>
    float lastNoteTime = 0;
    /// <summary>
    /// Position in generatedSequence: the next note to sing, or the next answer expected.
    /// </summary>
    int lastNoteIndex = 0;

    [HideInInspector]
    public STATUS currentStatus = STATUS.WAITING;

    int minSequenceLength = 4;
    bool madeMistake = false;
    OnComplete onComplete;
    /// <summary>
    /// Takes the player's note id and acts only while waiting for input. A wrong note shows the
    /// mistake eyes and spoils this step's match, but input continues until the full sequence
    /// length is entered.
    /// </summary>
    public void RegisterInput(int id) {
        if (currentStatus == STATUS.WAITING_PLAYER_INPUT) {
            answerSequence[lastNoteIndex] = id;
            if (answerSequence[lastNoteIndex] != generatedSequence[lastNoteIndex]) {
                StartBlunderAnim();
                madeMistake = true;
            }
            var note = IxnenexPoolManager.Create(notePrefab, LocalMapScene.instance.dockingShip.transform.position + new Vector3(40f, 40f), Quaternion.identity);
            note.GetComponent<FlyingNote>().Init(colorCodes[id], id);
            
            var currentPlayingChannel = MusicHandler.currentHandler.PlayAudio(playerResponses[id], 1, 1, 1, false, false, true, false, 0.1f);

            DOTween.Sequence().AppendInterval(PLAYER_NOTE_INTERVAL).AppendCallback(() => {
                MusicHandler.currentHandler.StopChannel(currentPlayingChannel, 0.1f);
            });

            lastNoteIndex++;

            // Once the full answer is entered, the menu's input is switched off; the game then
            // either finishes or starts the next, one-note-longer step.
            if (lastNoteIndex == generatedSequence.Length) {
                CarrotMinigameMenu.carrotMenu.DisableInput();
                if (!madeMistake)
                    matchedSongs++;
                // maxSongSteps - 1 is the last step, the same step whose sequence ends on note 0.
                if (currentSongStep == maxSongSteps - 1) {
                    MusicHandler.FadeIn(MusicHandler.currentHandler.musicSource, 0f, MusicHandler.currentHandler.activeInterface.getMusicVolume(), 0.25f, true);
                    icon.gameObject.SetActive(true);
                    icon.FadeIn();
                    AddRewards();
                    currentStatus = STATUS.DONE;
                    eyeAnim.gameObject.SetActive(false);
                    singingAnim.enabled = false;
                    bowAnim.enabled = true;

                    var currentAudiencePlayingChannel = MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.audienceClapsApplause, 1, 1, 1, true, false, false, false, 0.1f);
                    
                    DOTween.Sequence().AppendInterval(2f).AppendCallback(() => {
                        MusicHandler.currentHandler.StopChannel(currentAudiencePlayingChannel, 1.5f);
                    });

                    // The completion callback is wired to the bow animation's end rather than
                    // called here, so it runs after the bow.
                    UnityEngine.Events.UnityEvent e = new UnityEngine.Events.UnityEvent();
                    e.AddListener(() => {
                        onComplete();
                    });

                    var s = DOTween.Sequence();
                    // Nine fireworks 0.2 seconds apart; the integer Random.Range gives horizontal
                    // offsets of 15 to 89 (times Util.RandomSign()) and heights of 35 to 74.
                    for(int i = 0; i < 9; i++) {
                        s.AppendInterval(0.2f).AppendCallback(() => {
                            MusicHandler.currentHandler.PlayAudio(MusicHolder.instance.fireworkSound, 0.9f, 1f, 0.75f);
                            EffectDirector.activeDirector.CreateFirework(transform.position + new Vector3(Util.RandomSign() * Random.Range(15, 90), Random.Range(35, 75)));
                        });
                    }

                    bowAnim.onAnimationDone = e;
                    CarrotMinigameMenu.carrotMenu.Hide();
                    miniCarrotsLoop.enabled = false;
                    miniCarrotsClap.enabled = true;
                    DOTween.Sequence().AppendInterval(3.5f).OnComplete(() => {
                        miniCarrotsClap.enabled = false;
                        miniCarrotsLoop.enabled = true;
                    });
                }
                else {
                    StartSongStep(currentSongStep + 1);

                }

            }
        }
    }
    private void Awake() {
        // Subscribes to ship_info messages; each one triggers Receive's appearance sequence.
        SingletonTemplate<ObserverEngine>.instance.AddListener("ship_info", this);
    }
    void Start() {
        icon.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        if (currentStatus == STATUS.SINGING) {
            ProcessSinging();
        }
    }
    /// <summary>
    /// Each time the countdown drops below zero, plays the next note and resets the countdown to
    /// NOTE_INTERVAL. After the last note it hands over to the player, starting at index 0. In step
    /// 0 a four-note sequence sings at about 0.8, 1.6, 2.4 and 3.2 seconds, and input opens at
    /// about 4.0.
    /// </summary>
    void ProcessSinging() {
        lastNoteTime -= Time.deltaTime;
        if (lastNoteTime<0) {
            if(lastNoteIndex>= generatedSequence.Length) {
                currentStatus = STATUS.WAITING_PLAYER_INPUT;
                CarrotMinigameMenu.carrotMenu.EnableInput();
                lastNoteIndex = 0;
                StartSingingEyeAnim();
            }
            else {
                if (lastNoteIndex == 0) {
                    StartSingingEyeAnim();
               }

                int currentSingingClip;
                // A coin flip picks one of two clip sets for each note; both sets are indexed by
                // the note id.
                if (Random.Range(0, 2)<1)
                    currentSingingClip = MusicHandler.currentHandler.PlayAudio(carrotVoice[generatedSequence[lastNoteIndex]], 1, 1, 1, false, false, true, true, 0.35f);
                else currentSingingClip = MusicHandler.currentHandler.PlayAudio(carrotVoiceAh[generatedSequence[lastNoteIndex]], 1, 1, 1, false, false, true, true, 0.35f);
                    
               // Stopped 0.02 seconds after the next note is due, with a 0.1 second fade.
               DOTween.Sequence().AppendInterval(NOTE_INTERVAL+0.02f).AppendCallback(() => {
                   MusicHandler.currentHandler.StopChannel(currentSingingClip, 0.1f);
               });

                var note = IxnenexPoolManager.Create(notePrefab, transform.position - new Vector3(50, 0), Quaternion.identity);
                note.GetComponent<FlyingNote>().Init(colorCodes[generatedSequence[lastNoteIndex]], generatedSequence[lastNoteIndex]);
                lastNoteTime = NOTE_INTERVAL;
                lastNoteIndex++;
            }
           
        }
  
    }
    /// <summary>
    /// Ignores the message content and schedules the appear animation at 0.5 s, the appear sound at
    /// 1.5 s and the hat sound at 3.3 s.
    /// </summary>
    public void Receive(ObserverEngine.ObserverMessage message) {
      
        DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => {
            appearAnimation.enabled = true;
        }).AppendInterval(1f).AppendCallback(()=> {
            MusicHandler.currentHandler.PlayAudio(appearSound, 1, 1, 0.33f, true, false, false, true, 0.33f);
        }).AppendInterval(1.8f).OnComplete(()=> {
            MusicHandler.currentHandler.PlayAudio(hatSound);
        });
        
    }
    /// <summary>
    /// Starts a session: resets the match count, stores the callback and step limit, fades the
    /// music, shows the input menu and begins step 0. With startingSequenceLength 4 and three
    /// steps, the sequences are 4, 5 and 6 notes long.
    /// </summary>
    public void SingMe(OnComplete _onComplete, int startingSequenceLength, int _maxSongSteps) {
        matchedSongs = 0;
        miniCarrotsAppear.enabled = true;
        singingAnim.enabled = true;
        minSequenceLength = startingSequenceLength;
        onComplete = _onComplete;
        maxSongSteps = _maxSongSteps;
        icon.gameObject.SetActive(false);
        MusicHandler.currentHandler.FadeOutMusic(0.15f);
        CarrotMinigameMenu.carrotMenu.Show(colorCodes, this);

        idleAnim.enabled = false;
        singingAnim.enabled = true;
        idleEyeAnim.gameObject.SetActive(true);
        idleEyeAnim.enabled = true;

        StartSongStep(0);
    }
    public void LoopMiniCarrots() {
        miniCarrotsLoop.enabled = true;
    }
    void StartSongStep(int stepNum) {
        madeMistake = false;
        currentSongStep = stepNum;
        generatedSequence = new int[minSequenceLength + currentSongStep];
        answerSequence = new int[generatedSequence.Length];
        // Step 0 sings after 0.8 seconds; later steps wait 1 + 0.8 = 1.8 seconds, longer than the
        // 1 second the player's last response plays.
        if(stepNum==0)
            lastNoteTime = NOTE_INTERVAL;
        else lastNoteTime = PLAYER_NOTE_INTERVAL + PLAYER_NOTE_INTERVAL * 0.8f;
        
        for (int i = 0; i < generatedSequence.Length; i++) {
            // The final step (maxSongSteps - 1) ends on note 0.
            if (stepNum == maxSongSteps - 1 && i== generatedSequence.Length-1)
                generatedSequence[i] = 0;
            else generatedSequence[i] = UnityEngine.Random.Range(0, carrotVoice.Length);
        }
        currentStatus = STATUS.SINGING;
        lastNoteIndex = 0;
    }
    public void CarrotAppeared() {
        idleAnim.enabled = true;
        icon.gameObject.SetActive(true);
        icon.FadeIn();
    }
    /// <summary>
    /// While singing, shows the moving eyes; while awaiting input, reverts to the idle eyes; in any
    /// other state it does nothing.
    /// </summary>
    public void StartSingingEyeAnim() {
        if (currentStatus == STATUS.SINGING) {
            eyeAnim.gameObject.SetActive(true);
            eyeAnim.enabled = true;
            idleEyeAnim.enabled = false;
        }
        else if(currentStatus == STATUS.WAITING_PLAYER_INPUT) {
            eyeAnim.enabled = false;
            idleEyeAnim.enabled = true;
        }
    }
    public void StartBlunderAnim() {
        idleEyeAnim.enabled = false;
        eyeAnim.enabled = false;
        mistakeEyeAnim.enabled = true;
    }
    /// <summary>
    /// Reputation rises by 5 per matched song, so three matches give 15, and the faction panel
    /// appears only when the result's amount is positive. Then one reward per matched song flies
    /// every 0.25 seconds from the carrot to the docked ship. Each reward adds one unit of a random
    /// key, from the row for the faction's relationship level, to the ship's main container.
    /// </summary>
    public void AddRewards() {
        string key = "ixnenex_carrot";
        var session = Profile.getInstance().activeSession;
        var results = session.currentMap.factions.availableFactions[key].IncreaseReputation(matchedSongs * REWARD_PER_SONG);
        var f = session.currentMap.factions.availableFactions[key];
            
        if (results.amount > 0) {
            FactionPanel.activeFactionPanel.Show(string.Format(TranslationHandler.Translate("reputation_rank"), f.factionName, TranslationHandler.Translate(results.repLevel.relationshipLevelNameKey)), 3f, results);
        }
        
        if (matchedSongs > 0) {
            var s = DOTween.Sequence();
            for (int i = 0; i < matchedSongs; i++) {
                s.AppendInterval(0.25f);

                s.AppendCallback(() => {
                    var reward = IxnenexPoolManager.Create(rewardPrefab, transform.position, Quaternion.identity);
                    var fa = reward.GetComponent<FeedingApple>();
                    fa.Init(LocalMapScene.instance.dockingShip.transform.position, 0.9f);
                    fa.rewardClip = MusicHolder.instance.gainSound;

                    // relationshipLevel is read as each reward fires, which is after the
                    // reputation increase above.
                    string resourceKey = POSSIBLE_REWARDS[f.relationshipLevel][Random.Range(0, POSSIBLE_REWARDS[f.relationshipLevel].Length)];
                    fa.GetComponent<SpriteRenderer>().sprite = ResourceLoader.activeLoader.GetResource(resourceKey).icon;
                    session.getPlayerShip().mainShipContainer.Add(resourceKey, 1, ResourceLoader.GetMaxStackSize(resourceKey));
                });
            }
        }
    }
    public void StartBowIdle() {
        afterBowIdleAnim.enabled = true;
    }
    public void StartIdleAnim() {
        
    }
}
