/*
 * Turns touches into game-state steps and character animation. A touch down can advance the game
 * from prestart to starting to started, then asks the game canvas whether the touch counts. The
 * stand-up clip starts either way, but a refused touch stops it and restores the previous clip
 * time. Touch up works the same way with the stand-down clip, but only while the game has started.
 * EndGame deactivates the object and PreStartGame reactivates it.
 */
using UnityEngine;

public class TouchController : MonoBehaviour {

    private VanDammeController vanDamme;



    private Animation vanDammeAnimation;

    private float dSpeed = 0;
    private float currentAnimationSpeed = 0;
    public float touchSpeedUp;

    public float nonTouchUpdateSpeedDown;
    public float maxSpeed;
    public float minSpeed;
    public float minDSpeed;
    public float maxDSpeed;


    public float endAnimTime = 1;

    private float currentEdgeAnimTime = 0;

    private float minTOuchtime = 0.05f;

    private bool showEndGame = true;

    private bool blockTouches = false;
    private bool shouldUnBlockTouches = false;
    private bool resBlockStandUp = false;

    private bool isBackFall = true;

    private float touchTime = 0;   

    public bool touchesEnabled = true;

    private bool isTouchedDown = false;
    public bool IsTouchedDown {
        get {
            return isTouchedDown;
        }
    }
    void Awake() {
        // Multi-touch is turned off, and both handlers also ignore any event while more than one
        // touch is reported.
        Input.multiTouchEnabled = false;
        this.vanDamme = GameController.Instance.vanDamme;
        this.vanDammeAnimation = this.vanDamme.GetComponent<Animation>();
        this.Reset();
        // The clip plays once and stops at its end rather than looping.
        vanDammeAnimation["van_dam_anim"].wrapMode = WrapMode.Once;
        shouldUnBlockTouches = false;
        blockTouches = true;
    }

    void Update() {
        // Time since the last accepted touch down; OnTouchDown resets it.
        touchTime += Time.deltaTime;
      
    }

    public void Reset() {
        showEndGame = true;
        currentAnimationSpeed = 0f;
        dSpeed = 0f;
        currentEdgeAnimTime = 0;
    }

    public void UnBlockTouches() {
        this.shouldUnBlockTouches = true;
    }

    public void OnTouchDown() {

		if(!touchesEnabled) {return;}
        if(Input.touchCount > 1) {
            return;
        }

		// The two checks run one after the other, so if StartingGame leaves the state at
		// startingGame, the same touch also calls StartGame.
		if (GameController.Instance.getCurrentGameState() == gameState.prestartGame) {
			GameController.Instance.StartingGame ();
		}

		if (GameController.Instance.getCurrentGameState() == gameState.startingGame) {
			GameController.Instance.StartGame ();
		}

        bool result = GameController.Instance.canvasGame.onTouchDown();

        isTouchedDown = true;
        resBlockStandUp = result;
        // Saved before the stand-up animation starts, so a refused touch can restore the clip to
        // this time.
        float oldTime = this.vanDamme.GetComponent<Animation>()["van_dam_anim"].time;

        vanDamme.PlayStandUpAnimation();
        if (!result) {
            this.vanDamme.GetComponent<Animation>().Stop(); 
            //stop touch motion
            this.vanDamme.GetComponent<Animation>()["van_dam_anim"].time = oldTime;
        }
        this.touchTime = 0;
    }




    public void OnTouchUp() {
		if(!touchesEnabled) {return;}
		// Touch up is ignored before the game has started, so isTouchedDown stays true from a
		// prestart touch down until a touch up during play.
		if (GameController.Instance.getCurrentGameState() != gameState.gameStarted) {
			return;
		}
        if(Input.touchCount > 1) {
            return;
        }
        TouchUpEffect();
        isTouchedDown = false;
    }

    private void TouchUpEffect() {
        bool result = GameController.Instance.canvasGame.onTouchUp();
        float oldTime = this.vanDamme.GetComponent<Animation>()["van_dam_anim"].time;
        if (vanDammeAnimation.isPlaying) {
            vanDamme.PlayStandDownAnimation();
        } else {
            vanDamme.PlayStandDownAnimation();
        }
        // Same rollback as in OnTouchDown: a refused touch up stops the clip, which rewinds it,
        // then puts the previous clip time back.
        if (!result) {
            this.vanDamme.GetComponent<Animation>().Stop();
            this.vanDamme.GetComponent<Animation>()["van_dam_anim"].time = oldTime;
        }
    }

    private void setAnimationTime(float normTime) {
        // Sets the position as a fraction of the clip length; 0.5 jumps to the middle.
        this.vanDammeAnimation["van_dam_anim"].normalizedTime = normTime;
    }

    public void PreStartGame() {
        gameObject.SetActive(true);
        // When the tutorial flag is saved, TutorialPrestart runs two seconds later.
        if(SaveManager.playersDataSave.genTutorial) {
            this.Invoke("TutorialPrestart", 2f);
        }
    }

    private void TutorialPrestart() {
    }

    private void touchUpDelayed() {
    }

    public void StartGame() {
        this.Reset();
    }

    public void EndGame() {
        gameObject.SetActive(false);
		this.shouldUnBlockTouches = false;
        this.blockTouches = true;
    }
}
