/*
 * Runs one level's round. Awake builds per-level random group values and fills the five in-game
 * power-up slots, and Start loads the story level, the board, the ball count and the mission. The
 * numBall, score, star and targetValue properties push each change into the HUD, and score and
 * targetValue can also raise star effects or call Win. Win and Lose share the _haveWinner flag, so
 * a round ends once unless BuyMoreBall clears the flag to resume play. WinCoroutine launches the
 * leftover balls as drop effects before showing the win notification, while the lose path may
 * first freeze time and offer extra balls for gems.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelControl : MonoBehaviour
{
    public bool isClickOnRateButton;
    public GameObject popupRate;
    public enum LoseType
    {
        LT_NO_MORE_BUBBLE = 0,
        LT_DOOM,
        LT_SPDR,
        LT_MUD
    }
    #region var
    /// <summary>
    /// Set by the first Win or Lose call so that later calls do nothing; a successful BuyMoreBall
    /// resets it to false so the round can end again.
    /// </summary>
    public bool _haveWinner;

    public Text outOffBallCoinValue;
    public Text outOffBallTitle;
    /// <summary>
    /// Once true, a later non-endless Lose skips the out-of-balls offer and goes straight to
    /// LoseCoroutine, so the offer never comes back after a purchase.
    /// </summary>
    bool isBoughtBall;
    public GameObject warning;
    public GameObject shopCoin;
    public GameObject outOffBall;
    public GameObject pausePopup;
    public GameObject bChangeBall;
    public GameObject dropBallPrefap;
    public WinLoseNotification winLoseNotification;
    public static LevelControl instance;
    public static LevelDataModule levelData;
    public WinLosePopup winLosePopup;
    public List<IngamePowerUp> ingamePowerUpList;
    public int missionId;
    private int scoreMax;
    private int _star = -1;

    /// <summary>
    /// Setting true starts a new WarningEffect coroutine, so callers check isWarning == false
    /// first. Setting false only clears the flag, and the running pulse stops at the end of its
    /// current up-and-down cycle.
    /// </summary>
    bool isWarning
    {
        get {
            return _isWarning;
        }
        set {
            _isWarning = value;
            if (value == true) {
                StartCoroutine(WarningEffect());
            }
        }
    }

    private int _numBall;

    public Text tNumBall;
    private bool _isWarning;

    /// <summary>
    /// Uses a threshold of 5. Dropping from 6 to 5 starts the warning pulse, and being set back to
    /// 8 by BuyMoreBall clears it.
    /// </summary>
    public int numBall
    {
        get
        {
            return _numBall;
        }
        set
        {
            _numBall = value;
            tNumBall.text = value.ToString();
            if (_numBall <= 5 && isWarning == false)
            {
                isWarning = true;
            }
            else if (isWarning && _numBall > 5)
            {
                isWarning = false;
            }
        }
    }

    /// <summary>
    /// The fill and the star update are skipped while scoreMax is 0, which holds until Start sets
    /// it. For example, with scoreMax 1000 and score 600 the fill is 0.6, and CalcStar reaches 2
    /// stars.
    /// </summary>
    public int score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;
            tScore.text = value.ToString();
            if (scoreMax > 0)
            {
                scoreBar.fillAmount = (float)value / scoreMax;
                CalcStar();
            }
        }
    }

    int _score;

    public int bestScore;

    public GameObject getStarEffectPrefap;

    /// <summary>
    /// Only increases are stored, so the lower tiers CalcStar assigns on every score change are
    /// ignored. _star starts at -1, so Start's star = 0 stores 0 silently. Each rise above 0 spawns
    /// one effect aimed at slot value-1, so a jump from 0 to 2 spawns a single effect for slot 1.
    /// </summary>
    public int star
    {
        get {
            return _star;
        }
        set
        {
            if (_star != value && _star < value)
            {
                _star = value;
                if (_star > 0)
                {
                    SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_GET_STAR);
                    GameObject getStar = Instantiate(getStarEffectPrefap, Vector3.zero, Quaternion.identity);
                    getStar.GetComponent<GetStarEffect>().MoveToTarget(value - 1);
                }
            }
        }
    }

    private int _targetValue;

    public bool isSetWin;
    public LoseType lostType;
    public int targetNeed;
    public Text tScore;

    /// <summary>
    /// Mission 5 shows the bare number as a countdown, and mission 3 only stores it. Every other
    /// mission shows value/targetNeed and calls Win the first time value reaches targetNeed,
    /// guarded by isSetWin.
    /// </summary>
    public int targetValue
    {
        get
        {
            return _targetValue;
        }
        set
        {
            _targetValue = value;
            if (missionId == 3)
            {
            }
            else if(missionId == 5)
            {
                tTargetValue.text = value.ToString();
            }
            else if(missionId != 5)
            {
                tTargetValue.text = value.ToString() + "/" + targetNeed.ToString();
                if (value >= targetNeed && isSetWin == false)
                {
                    isSetWin = true;
                    Win();
                }
            }
        }
    }

    public Text tTargetValue;

    public Image targetImage;

    public Image scoreBar;
    public GameObject[] scoreStar;
    public List<Sprite> listMissionSprites;
    /// <summary>
    /// Maps each group key of the current level to a random value from 0 to 9999, created once per
    /// Awake.
    /// </summary>
    public Dictionary<string, int> groupsRandom;
    #endregion
    void Awake() {
        instance = this;
        // chuẩn bị data cho scene
        if (GameManager.dataDic == null) {
            new LoadGameData();
        }

        // prepare group random events
        groupsRandom = new Dictionary<string, int>();
        // The integer Random.Range excludes its upper bound, so each value falls between 0 and
        // 9999.
        for (int i = 0; i < GameManager.dataDic[GameManager.curretnLevel].levelDataJSON.groups.Count; i++) {
            groupsRandom.Add(GameManager.dataDic[GameManager.curretnLevel].levelDataJSON.groups.Keys.ElementAt(i), Random.Range(0, 10000));
        }

        // load data của user
        if (GameManager.dataSave == null) {
            GameManager.LoadSavedData();
            Debug.Log(GameManager.dataSave.ToString());
        }
        
        // Ids from GameManager.listPowerUpAddToGameplayScene come first. A level's own
        // inGamePowerUps entry is appended only when neither its id nor its item type is already
        // in that first list.
        List<int> listPowerUpShowOnStageScene = new List<int>();
        List<ItemsDefine.ItemType> listPowerUpTypeShowOnStageScene = new List<ItemsDefine.ItemType>();
        
        // set power up for stage scene
        for (int i = 0; i < GameManager.listPowerUpAddToGameplayScene.Count; i++) {
            listPowerUpShowOnStageScene.Add( GameManager.listPowerUpAddToGameplayScene[i] );
            listPowerUpTypeShowOnStageScene.Add( GameManager.itemsDic[GameManager.listPowerUpAddToGameplayScene[i]].type );
        }

        if(GameManager.dataDic[GameManager.curretnLevel].inGamePowerUps != null) {
            for (int i = 0; i < GameManager.dataDic[GameManager.curretnLevel].inGamePowerUps.Length; i++) {
                int itemInGamePowerUpId = GameManager.dataDic[GameManager.curretnLevel].inGamePowerUps[i];
                if (!listPowerUpShowOnStageScene.Contains(itemInGamePowerUpId) && !listPowerUpTypeShowOnStageScene.Contains(GameManager.itemsDic[itemInGamePowerUpId].type)) {
                    listPowerUpShowOnStageScene.Add(itemInGamePowerUpId);
                }
            }
        }

        // active/deactive các power up có trong list hiển thị
        if (listPowerUpShowOnStageScene.Count > 0) {
            // Exactly five slots are handled, so ingamePowerUpList needs five entries and any id
            // past the fifth is not shown. For example, three ids fill slots 0 to 2 and hide slots
            // 3 and 4.
            for (int i = 0; i < 5; i++) {
                if (i < listPowerUpShowOnStageScene.Count) {
                    int id = listPowerUpShowOnStageScene[i];
                    ingamePowerUpList[i].item = GameManager.itemsDic[id];
                }
                else {
                    ingamePowerUpList[i].gameObject.SetActive(false);
                }
            }
        }
        // deactive all
        else {
            for (int i = 0; i < 5; i++) {
                ingamePowerUpList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// rd takes a value from 0 to 9, so values 0 to 3 give a 40% chance of returning a digit from
    /// '1' to '5'. Otherwise the input char comes back unchanged.
    /// </summary>
    char randomChar(char _c)
    {
        int rd = Random.Range(0, 10);
        if (rd < 4)
        {
            switch (Random.Range(0, 5))
            {
                case 0:
                    return '1';
                case 1:
                    return '2';
                case 2:
                    return '3';
                case 3:
                    return '4';
                case 4:
                    return '5';
                default:
                    return '1';
            }
        }
        else
        {
            return _c;
        }
    }

    /// <summary>
    /// star = 0 moves _star from -1 to 0 without an effect, and SetStar then hides all three star
    /// icons.
    /// </summary>
    void Start() {
        // move star
        star = 0;
        SetStar();
        // Only STORY mode loads the board, the balls, the mission and the score here; in other
        // modes only the tutorial check below runs.
        if (GameManager.gameMode == GameManager.GameModeType.STORY) {
            levelData = GameManager.dataDic[GameManager.curretnLevel];
            GameManager.gameplayCount++;
            // set mission
            GameplayControl.instance.CreateTable(levelData.levelDataJSON.bubbles);

            // The mission is fixed to 10, so the level's own targetNeed drives the target counter,
            // and numBall is set before InitMission.
            missionId = 10;
            numBall = levelData.levelDataJSON.bubbleCount;
            InitMission(10);

            // Takes the third targetScore entry as the full bar, so that array needs at least
            // three entries. The score = 0 that follows resets the fill once scoreMax is in place.
            scoreMax = levelData.levelDataJSON.targetScore[2];
            score = 0;
            bestScore = GameManager.dataSave.stageDatas[GameManager.curretnLevel].bestScore;
        }

        
        // A level with start steps hands them to the tutorial manager. This runs in every game
        // mode.
        if (GameManager.dataDic[GameManager.curretnLevel].levelStartStep != null) {
            TutorialManager.instance.tutorialStepList = GameManager.dataDic[GameManager.curretnLevel].levelStartStep;
        }
    }

    void InitMission(int _missionId) {
        switch (_missionId) {
            // clear all with  6 ball
            case 1:
                // targetNeed is set before targetValue because the targetValue setter compares
                // against it and may call Win.
                targetNeed = 6;
                targetValue = 0;
                targetImage.sprite = listMissionSprites[0];
                break;
            //create a ball - clear it
            case 2:
                targetNeed = 5;
                targetValue = 0;
                targetImage.sprite = listMissionSprites[1];
                break;
            //soft block
            case 3:
                targetNeed = 0;
                targetValue = 0;
                targetImage.gameObject.SetActive(false);
                break;
            //power of one
            case 4:
                // Case 4 keeps whatever targetNeed already holds.
                targetValue = 0;
                targetImage.sprite = listMissionSprites[2];
                break;
            //time attack
            case 5:
                targetNeed = 0;
                targetImage.sprite = listMissionSprites[3];
                // 999 balls keep a timed round from running out of shots, and CountDown starts
                // after one second and then repeats every second.
                numBall = 999;
                InvokeRepeating("CountDown", 1, 1);
                break;
            case 10:
                // Reads the static levelData, which Start assigns just before calling InitMission.
                targetNeed = levelData.targetNeed;
                targetValue = 0;
                targetImage.sprite = listMissionSprites[0];
                break;
        }
    }

    /// <summary>
    /// Runs every second through InvokeRepeating, once from mission 5 setup or after BuyMoreBall.
    /// At 5 seconds or fewer it starts the warning pulse, and at 0 it stops repeating, clamps the
    /// value to 0 and checks the board a second later.
    /// </summary>
    public void CountDown()
    {
        targetValue -= 1;
        if (targetValue <= 5 && isWarning == false)
        {
            isWarning = true;
        }
        if (targetValue <= 0)
        {
            CancelInvoke("CountDown");
            this.targetValue = 0;
            StartCoroutine(CheckLoseTimer());
        }
    }

    /// <summary>
    /// Loses if any enabled ball is still on the board after a one-second wait, and wins otherwise.
    /// Either call does nothing if _haveWinner is already set.
    /// </summary>
    IEnumerator CheckLoseTimer() {
        yield return new WaitForSeconds(1);
        if (GameplayControl.instance.listEnabledBalls.Count > 0) {
            Lose();
        } else {
            Win();
            Debug.Log("Winnnnnnnnnnn");
        }
    }

    /// <summary>
    /// store a new star in case player reach new 1/3 score
    /// </summary>
    private void CalcStar() {
        // Each test overwrites the previous one, so the highest tier met wins, and the star setter
        // drops any decrease. A fill of 0.6 passes 0.266 and 0.583 and gives 2 stars. A fill of
        // exactly 0.914 still gives 2, because the last test is strict.
        float percent = scoreBar.fillAmount;
        if (percent < 0.266f) {
            star = 0;
        }
        if (percent >= 0.266f) {
            star = 1;
        }
        if (percent >= 0.583f) {
            star = 2;
        }
        if (percent > 0.914f) {
            star = 3;
        }
    }

    public void SetStar()
    {
        // Shows as many star icons as star holds. Any other value, such as -1, leaves the icons
        // unchanged.
        switch (star)
        {
            case 0:
                scoreStar[0].SetActive(false);
                scoreStar[1].SetActive(false);
                scoreStar[2].SetActive(false);
                break;
            case 1:
                scoreStar[0].SetActive(true);
                scoreStar[1].SetActive(false);
                scoreStar[2].SetActive(false);
                break;
            case 2:
                scoreStar[0].SetActive(true);
                scoreStar[1].SetActive(true);
                scoreStar[2].SetActive(false);
                break;
            case 3:
                scoreStar[0].SetActive(true);
                scoreStar[1].SetActive(true);
                scoreStar[2].SetActive(true);
                break;
        }
    }

    #region win,lose
    public void Win()
    {
        if (!_haveWinner)
        {
            _haveWinner = true;
            // Cancelling CountDown stops a running timer, so it cannot keep ticking or reach
            // CheckLoseTimer after the win.
            CancelInvoke("CountDown");
            StartCoroutine(WinCoroutine());
        }
    }

    public void Lose()
    {
        if (!_haveWinner)
        {
            _haveWinner = true;
            // The first non-endless loss, with no purchase made yet, freezes time and shows the
            // out-of-balls popup with the player's gems. _haveWinner stays true until
            // CloseOutOffBall or BuyMoreBall resolves it.
            if (isBoughtBall || GameManager.gameMode == GameManager.GameModeType.ENDLESS)
            {
                StartCoroutine(LoseCoroutine());
            }
            else
            {
                if (missionId == 5)
                {
                    outOffBallTitle.text = LanguageManager.GetText("keep_trying");
                }
                else
                {
                    outOffBallTitle.text = LanguageManager.GetText("keep_trying");
                }
                outOffBallCoinValue.text = GameManager.dataSave.gem.ToString();
                // A time scale of 0 halts physics and scaled-time waits until CloseOutOffBall or
                // BuyMoreBall sets it back to 1.
                Time.timeScale = 0;
                Debug.Log("LOOOOOOSE");
                outOffBall.SetActive(true);
            }
        }
    }

    public void CloseOutOffBall()
    {
        outOffBall.SetActive(false);
        // Time is restored before LoseCoroutine starts, because its WaitForSeconds would never
        // finish at a time scale of 0.
        Time.timeScale = 1;
        StartCoroutine(LoseCoroutine());
    }

    public void BuyMoreBall()
    {
        // Costs 9 gems. Missions other than 3 and 5 get 8 balls and a new bullet ball only when
        // none are left, mission 5 gets 20 seconds and a restarted countdown, and mission 3 only
        // pays. With fewer than 9 gems the shop opens and the popup stays.
        if(GameManager.dataSave.gem >= 9)
        {
            GameManager.dataSave.gem -= 9;
            if (missionId != 5 && missionId != 3)
            {
                if (numBall <= 0)
                {
                    numBall = 8;
                    GameplayControl.instance.CreateNewBulletBall();
                    isWarning = false;
                }
            }
            else if (missionId == 5)
            {
                targetValue = 20;
                InvokeRepeating("CountDown", 1, 1);
                isWarning = false;
            }
            outOffBallCoinValue.text = GameManager.dataSave.gem.ToString();
            outOffBall.SetActive(false);
            Time.timeScale = 1;
            isBoughtBall = true;
            GameManager.SaveData();
            // Clearing the flag lets the resumed round end again through Win or Lose.
            _haveWinner = false;
        }
        else
        {
            ShopGemControl.instance.gameObject.SetActive(true);
        }
    }

    IEnumerator LoseCoroutine()
    {
        // play anim lost
        yield return null; // de 1 frame cho animation start . neu khong se khong chay ngay anim gameover
        // Loops the gameover animation, then after one scaled second shows the notification as a
        // loss.
        GameplayControl.instance.charSekeletonAnimation.loop = true;
        GameplayControl.instance.charSekeletonAnimation.AnimationName = "gameover";
        
        yield return new WaitForSeconds(1);
        winLoseNotification.gameObject.SetActive(true);
        winLoseNotification.isWinner = false;
    }
    IEnumerator WinCoroutine()
    {
        // Stops shooting, makes the board balls fall, and then launches one DropBallEffect per
        // remaining ball from the bullet position. It waits until no DropBall-tagged object is
        // left before showing the win notification.
        GameplayControl.instance.charSekeletonAnimation.loop = true;
        GameplayControl.instance.charSekeletonAnimation.AnimationName = "won";
        GameplayControl.instance.canShot = false;
        GameplayControl.instance.endGame = true;

        yield return null;
                
        foreach (Ball ball in GameplayControl.instance.listEnabledBalls) {
            ball.Drop(0);
        }

        // A count above 99, such as mission 5's 999, is cut to 8 so the bonus shower stays short.
        if (numBall > 99)
        {
            numBall = 8;
        }

        if (numBall > 0)
        {
            yield return new WaitForSeconds(1);
        }
       
        float dirXMax = 2;
        float dirXMin = -2;
        float dirX = 2;
        float dir = -1;

        while (numBall > 0)
        {
            // A ball is spent only while the current bullet ball is active; otherwise the loop
            // waits a frame and checks again.
            if (GameplayControl.instance.currentBulletBall != null && GameplayControl.instance.currentBulletBall.gameObject.activeInHierarchy == true)
            {
                if (dir == -1 && dirX > dirXMin)
                {
                    dirX -= 0.5f;
                }
                else if (dir == -1 && dirX <= dirXMin)
                {
                    dir = 1;
                }
                else if (dir == 1 && dirX < dirXMax)
                {
                    dirX += 0.5f;
                }
                else if (dir == 1 && dirX >= dirXMax)
                {
                    dir = -1;
                }


                // The integer Random.Range excludes its upper bound, so x falls between -3 and 2,
                // y between 12 and 15, and z between 50 and 99.
                Vector3 direction = new Vector3(Random.Range(-3,3), Random.Range(12,16),Random.Range(50,100));

                GameObject dropBall = Instantiate(dropBallPrefap, GameplayControl.instance.bulletBall.position, Quaternion.identity);
                DropBallEffect dropBallScr = dropBall.GetComponent<DropBallEffect>();
                dropBallScr.rig.velocity = direction;
                dropBallScr.rig.angularVelocity = Random.Range(240f, 360f);
                // The cast takes ball types 1 to 8.
                dropBallScr.type = (BallSpriteDefine.BallSpriteType)Random.Range(1, 9);

                // Each queued bullet ball that exists is given the same type as the ball just
                // launched.
                if (GameplayControl.instance.currentBulletBall != null)
                {
                    GameplayControl.instance.currentBulletBall.type = dropBallScr.type;
                }
                if (GameplayControl.instance.nextBulletBallscr != null)
                {
                    GameplayControl.instance.nextBulletBallscr.type = dropBallScr.type;
                }
                if (GameplayControl.instance.nextOfNextBulletBallScr != null)
                {
                    GameplayControl.instance.nextOfNextBulletBallScr.type = dropBallScr.type;
                }


                numBall -= 1;

                // Real-time waiting ignores timeScale. With a fixedDeltaTime of 0.02, balls leave
                // 0.1 seconds apart.
                yield return new WaitForSecondsRealtime(Time.fixedDeltaTime * 5);
            } else
            {
                yield return null;
            }
        }

        if (GameplayControl.instance.currentBulletBall != null)
        {
            GameplayControl.instance.currentBulletBall.gameObject.SetActive(false);
        }
        if (GameplayControl.instance.nextBulletBallscr != null)
        {
            GameplayControl.instance.nextBulletBallscr.gameObject.SetActive(false);
        }
        if (GameplayControl.instance.nextOfNextBulletBallScr != null)
        {
            GameplayControl.instance.nextOfNextBulletBallScr.gameObject.SetActive(false);
        }

        // The win notification waits until no object tagged DropBall remains in the scene, so
        // every drop effect must carry that tag and eventually leave.
        while (GameObject.FindGameObjectsWithTag("DropBall").Length > 0)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1);
        winLoseNotification.gameObject.SetActive(true);
        winLoseNotification.isWinner = true;
    }
    
    /// <summary>
    /// Each cycle lerps the scale from 1 to 1.5 and the colour from white to red over about half a
    /// second, then back. Mission 5 pulses targetImage instead of tNumBall. On exit only tNumBall's
    /// scale and colour are reset.
    /// </summary>
    IEnumerator WarningEffect()
    {
        Color col1 = Color.white;
        Color col2 = Color.red;
        Vector3 startScale = Vector3.one;
        Vector3 endScale = new Vector3(1.5f, 1.5f, 1.5f);

        while (_isWarning)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime * 2;

                if (missionId != 5)
                {
                    tNumBall.transform.localScale = Vector3.Lerp(startScale, endScale, t);
                    tNumBall.color = Color.Lerp(col1, col2, t);
                }
                else
                {
                    targetImage.transform.localScale = Vector3.Lerp(startScale, endScale, t);
                    targetImage.color = Color.Lerp(col1, col2, t);
                }

                yield return null;
            }
            while (t > 0)
            {
                t -= Time.deltaTime * 2;

                if (missionId != 5)
                {
                    tNumBall.transform.localScale = Vector3.Lerp(startScale, endScale, t);
                    tNumBall.color = Color.Lerp(col1, col2, t);
                }
                else
                {
                    targetImage.transform.localScale = Vector3.Lerp(startScale, endScale, t);
                    targetImage.color = Color.Lerp(col1, col2, t);
                }

                yield return null;
            }
        }

        tNumBall.transform.localScale = Vector3.one;
        tNumBall.color = Color.white;

    }

    public void Pause() {
        // nếu k có bất cứ popup nào và k có tut đang chạy
        // or  game dang chay - timeScale = 0 => tut dang hien thi , hoac time bang 0 do update time attack
        if ((Time.timeScale == 1 ) || ( Time.timeScale == 0 && TutorialManager.instance.gameObject.activeInHierarchy && GameManager.curretnLevel == 8 )) {
            if (TutorialManager.instance.gameObject.activeInHierarchy) {
                if (GameManager.curretnLevel == 8) {
                    TutorialManager.instance.lastCount = TutorialManager.instance.count;
                    TutorialManager.instance.count += 1;
                    pausePopup.SetActive(true);
                }
            } else {
                pausePopup.SetActive(true);
            }
        }
    }
    #endregion

    IEnumerator ShowPopup(bool isWinner) {
        // Shows the rate popup on a win when the level is at least minLevelShowRate and
        // gameplayCount minus it is a multiple of 5. With a minimum of 3, plays 3, 8 and 13
        // qualify. The popup is skipped if listPakagesInstalled holds the app's own identifier.
        int minLevelShowRate = SUGame.Get<SUCrossPromotion>().Config.minLevelShowRate;
        Debug.Log("minLevelShowRate : " + minLevelShowRate);

        if (GameManager.curretnLevel >= minLevelShowRate && (GameManager.gameplayCount - minLevelShowRate) % 5 == 0 && isWinner) {
            if (!GameManager.dataSave.listPakagesInstalled.Contains(Application.identifier)) {
                popupRate.SetActive(true);
            } else {
                Debug.Log("Da rate roi , khong hien popup nua");
            }
        } else {
            Debug.Log("lan choi thu : " + GameManager.gameplayCount);
        }

        // The win/lose popup opens only after the rate popup is closed.
        while (popupRate.activeInHierarchy) {
            yield return null;
        }
        EnableWinLosePopup(isWinner);
    }

    void EnableWinLosePopup(bool isWinner) {
        instance.winLosePopup.gameObject.SetActive(true);
        instance.winLosePopup.isWiner = isWinner;
    }
}
