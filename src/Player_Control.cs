using UnityEngine;
using System;

/// <summary>
/// Drives one ninja. It jumps on taps on its own half of the screen (or Fire2/Fire3), bounces
/// between Wall_L and Wall_R, and reports the finish to the game manager.
/// </summary>
public class Player_Control : MonoBehaviour {
    //선택된 플레이어의 번호
    public SelectPlayer selectedplayer;

    //선택된 플레이어의 상대
    public GameObject Opponent; //상대


    //선택된 플레이어가 현재 선두인지에 대한 상태
    public bool Looser;
    public enum SelectPlayer { Player1, Player2 }
    //플레이어에게 주어질 힘의 크기들을 정의합니다.
    public float Jump_Power = 0.008f;
    //Jump 상태 값
    string PS;

    bool boolStick; //부착 상태인지에 대한 상태
    bool boolSlide; //슬라이딩 상태인지에 대한 여부
                    //jump_power
    public float P_Jump_Power = 0;
    float AttachTime; //동작 타임
    //Stick Time 값
    public float StickTime; //부착 타임
    float StickTimeDelta; //부착 타임 UP_Date
    public float PerfectTime; 

    //Collision 태그 비교 
    string ColType1, ColType2;

    bool PenaltyTime; //펜릴티

    //디버깅 표시
    public GUIText GuiTouchCount;
    public GUIText GuiJumpCount;


    int touchcount1; //터치 카운팅
    int jumpcount;//점프 카운팅

    //파티클
    public GameObject EffectWall;

    //디버그
    Vector3 StickPosition;
    int stickcount;
    //============================
    public SC_GameManager GameManager;
    //==========================

    
    GameObject winner;



    //애니매이션 파트
    public GameObject Player;

    //사운드 파트
    public AudioClip[] NjumpClips;
    public AudioClip[] PjumpClips;
    public AudioClip[] WinSound;
    //=========================================

    // Use this for initialization
    void Start() {
        // Jump() branches on these exact strings: "Stand", "Wall_L", "Wall_R", "JumpLeft" and
        // "JumpRight".
        PS = "Stand";
        // Until a trigger resets it, a jump is perfect only when StickTime is at least 0.8.
        StickTimeDelta = 0.8f;

        boolStick = false;
        boolSlide = false;

        GameManager = GameObject.Find("Game_Manager").GetComponent<SC_GameManager>();

       
        
        EffectWall.GetComponent<ParticleSystem>().enableEmission = false;
        
    }
   

    
    
    // Update is called once per frame
    void Update() {
        //승리자가 누군지에 대한 판단


        if (Opponent.transform.position.y - gameObject.transform.position.y >= 5f)
        {//선두자가 오를 수 있는 힘을 제한
            // This is set while the opponent is 5 or more units higher. Only normal jumps use it,
            // adding 100 to each force component.
            Looser = true;
        }
        else
        {
            Looser = false;
        }
        if (GameManager.GameState == "ST_Game")
        {
            Game();
        }
        else if (GameManager.GameState == "ST_Finish")
        {
            Finish();
        }
        else if (GameManager.GameState == "ST_Ready")
        {
            Ready();
        }
        else if (GameManager.GameState == "ST_Reset")
        {
            Reset();
        }

    }//End of Update()

    void JumpLeft()
    {
        //속도를 제로로 만든다.
        GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
        // A jump is perfect when it is made within StickTime of touching a new surface and no tap
        // was wasted mid-air.
        if (StickTimeDelta <= StickTime && PenaltyTime == false)
        {
            Debug.Log("Perfect");
            // A perfect jump takes 0.8 of the power sideways. For example, P_Jump_Power 500 gives
            // (-400, 500).
            GetComponent<Rigidbody2D>().AddForce(new Vector3(-P_Jump_Power * 0.8f, P_Jump_Power, 0));
            // Penalty is cleared on every jump, so a wasted tap costs only the next jump's perfect
            // bonus.
            PenaltyTime = false;

            GetComponent<AudioSource>().PlayOneShot(PjumpClips[UnityEngine.Random.Range(0, PjumpClips.Length)]);
        }
        else
        {
            if (Looser)
            {
                // With the default Jump_Power of 0.008 this gives (-100.008, 100.008).
                GetComponent<Rigidbody2D>().AddForce(new Vector3(-Jump_Power - 100, Jump_Power + 100, 0));
            }
            else
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector3(-Jump_Power, Jump_Power, 0));
            }
            PenaltyTime = false;

            GetComponent<AudioSource>().PlayOneShot(NjumpClips[UnityEngine.Random.Range(0, NjumpClips.Length)]);
        }
        PS = "JumpLeft";

        //애니매이션 실행
        Player.GetComponent<Animation>().Play("Ninja_Jump_Left");

    }//End of JumpLeft

     //점프 라이트 ( 오른쪽 )
    void JumpRight()
    {
        //속도를 제로로 만든다.
        GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
        if (StickTimeDelta <= StickTime && PenaltyTime == false)
        {
            Debug.Log("Perfect");
            GetComponent<Rigidbody2D>().AddForce(new Vector3(P_Jump_Power * 0.8f, P_Jump_Power, 0));
            PenaltyTime = false;
            GetComponent<AudioSource>().PlayOneShot(PjumpClips[UnityEngine.Random.Range(0, PjumpClips.Length)]);
        }
        else
        {
            if (Looser)
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector3(Jump_Power + 100, Jump_Power + 100, 0));
            }
            else
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector3(Jump_Power, Jump_Power, 0));
            }
            PenaltyTime = false;

            GetComponent<AudioSource>().PlayOneShot(NjumpClips[UnityEngine.Random.Range(0, NjumpClips.Length)]);
        }
        PS = "JumpRight";

        //애니매이션 실행
        Player.GetComponent<Animation>().Play("Ninja_Jump_Right");

    }//End of JumpRight

     //플레이어가 터치했을 때의 점프 함수
    void Jump()
    {
        boolStick = false; //각 변수들을 false 시킨다.
        boolSlide = false;
        GetComponent<Rigidbody2D>().gravityScale = 0.8f;

        stickcount = 0;
        jumpcount += 1;
        GuiJumpCount.GetComponent<GUIText>().text = "j_" + jumpcount; //UI


        if (PS == "Stand")
        {
            // From standing, a negative x jumps right; the Player1 spawn at -1.2 therefore jumps
            // right.
            if (this.transform.localPosition.x < 0)

                JumpRight();
            else
                JumpLeft();
        }
        else if (PS == "Wall_L")
        {
            JumpRight();
        }

        else if (PS == "Wall_R")
        {
            JumpLeft();
        }
        else if (PS == "JumpLeft")
        {
            // Tapping mid-air does not jump. It only blocks a perfect on the next wall jump.
            PenaltyTime = true;
        }
        else if (PS == "JumpRight")
        {
            PenaltyTime = true;
        }


    }//End of Jump() 

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Wall_L")
        {
            EffectWall.GetComponent<ParticleSystem>().enableEmission = false;
        }
        if (other.tag == "Wall_R")
        {
            EffectWall.GetComponent<ParticleSystem>().enableEmission = false;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        ColType2 = col.tag;

        // The stick timer restarts only when the tag differs from the last trigger entered. Going
        // Wall_L then Wall_R resets it; touching Wall_L again does not.
        if (ColType1 != ColType2)
        {
            ColType1 = col.tag;
            StickTimeDelta = 0f;
        }

        //충돌 파티클
        if (col.tag == "Wall_L")
        {
            EffectWall.GetComponent<ParticleSystem>().enableEmission = true;

        }
        if (col.tag == "Wall_R")
        {
            EffectWall.GetComponent<ParticleSystem>().enableEmission = true;

        }


        //충돌 판단문
        if (col.tag == "Wall_L")
        {
            PS = "Wall_L";
            // Once sliding after the stick time has run out, touching a wall does not re-stick.
            if (boolSlide == true)
            {
                boolStick = false;

            }
            else
            {
                boolStick = true;

                //애니매이션 실행
                //애니매이션 시간 속도 조정
                Player.GetComponent<Animation>()["Ninja_Stick_Left"].speed = 1 / StickTime;
                Player.GetComponent<Animation>().Play("Ninja_Stick_Left");
            }
        }
        if (col.tag == "Wall_R")
        {
            PS = "Wall_R";

            if (boolSlide == true)
            {
                boolStick = false;

            }
            else
            {
                //애니매이션 실행
                boolStick = true;
                //애니매이션 시간 속도 조정
                Player.GetComponent<Animation>()["Ninja_Stick_Right"].speed = 1 / StickTime;
                Player.GetComponent<Animation>().Play("Ninja_Stick_Right");
            }
        }
        if (col.tag == "Ground")
        {

            boolSlide = false;
            boolStick = true;
            GetComponent<AudioSource>().Play();
            PS = "Stand";

            //애니매이션 실행
            Player.GetComponent<Animation>().Play("Ninja_Stand_Left");
        }


        //두 플레이어의 충돌시
        if (col.tag == "Player")
        {
            // Bumping the other ninja counts as the wall on the side being jumped toward, so the
            // next tap jumps back.
            if (PS == "JumpRight")
            {
                PS = "Wall_R";
            }
            else if (PS == "JumpLeft")
            {
                PS = "Wall_L";
            }
        }

        //땅바닥에 닿았을 때
        if (col.tag == "FinishGround")
        {
            GetComponent<AudioSource>().Play();

            ColType2 = col.tag;
            // Only a touch while WinnerTakes is false reports a winner.
            if (GameManager.WinnerTakes == false)
            {
               //사운드
                GetComponent<AudioSource>().PlayOneShot(WinSound[0]);
                //승자가 누군지를 서로 보낸다.
                GameManager.ST_Finish(gameObject);
                Debug.Log(gameObject);
            }
            //애니매이션 실행
            Player.GetComponent<Animation>().Play("Ninja_Stand_Right");
        }
    }//End of OnTriggerEnter2D

    //==============================================================



    //경기중...
    void Game()
    {
        AttachTime += Time.deltaTime; //동작 타임


        if (boolStick == true)
        {
            //각 플레이어가 따로 작동하기 때문에 boolStick까지 같이 넣어준다.
            //착지시 부착 타임이 경과한다.
            StickTimeDelta += Time.deltaTime;
            //부착 상태라면 중력을 각 씬마다 지정해준다.
            GetComponent<Rigidbody2D>().gravityScale = 0.8f;

            // When the stick time runs out the hold releases and the ninja slides under gravity.
            if (StickTimeDelta > StickTime)
            {
                boolStick = false; //미끄러진다.
                GetComponent<Rigidbody2D>().gravityScale = 0.8f; //중력 활성화
                boolSlide = true;
                stickcount = 0;

            }
        }

        // While stuck, velocity is zeroed and the position is pinned where the first stuck frame
        // found it. Resetting stickcount makes the next stick capture a fresh spot.
        if (boolStick == true)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
          
            stickcount += 1;
            if (stickcount == 1)
            {
                StickPosition = this.transform.localPosition;
            }
            this.transform.localPosition = StickPosition;
        }

        //머리가 화면 무서운 이유로 화면에서 사라질시 리셋 카운트다운 과정을 거치지 않고 리스폰
        if (transform.localPosition.y < -1f)
        {
            // Falling below y -1 respawns the ninja at its lane start without going through a
            // reset.
            if (selectedplayer == SelectPlayer.Player1)//왼쪽 레일
            {//리스폰으로 이동
                GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
                this.transform.localPosition = new Vector3(-1.2f, 1.7f, 0);
            }
            else//우측 레일
            {//리스폰으로 이동
                GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
                this.transform.localPosition = new Vector3(1.2f, 1.7f, 0);
            }

        }
        //=========================================================
        //입력 시작 ( TEST VERSION )
        //=========================================================

        //모바일 터치타입
        if (Input.touchCount > 0)
        {
            // Each touch that began this frame on this player's half causes one Jump, so two
            // fingers on the same half jump twice.
            for (int i = 0; i < Input.touchCount; i++)
            {
                //각 플레이어가 따로 따로 작동되어야 하기 때문에
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        touchcount1 += 1; //터치 카운트
                        GuiTouchCount.GetComponent<GUIText>().text = "t_" + touchcount1; //UI
                        Vector2 touchPosition = Input.GetTouch(i).position;
                        // Screen.width / 2 is integer division. At width 1080, a touch at exactly
                        // x 540 moves neither player.
                        if ((touchPosition.x > Screen.width / 2 && selectedplayer == SelectPlayer.Player2) || (touchPosition.x < Screen.width / 2 && selectedplayer == SelectPlayer.Player1))
                        {//만일 플레이어 1번이 화면의 왼쪽을 터치했다면 작동,
                            
                            if (GameManager.GameState == "ST_Finish")
                            {
                                continue;
                            }


                             Jump();
                        }
                    }

                }
            }
        }

        //비모바일 키보드타입
        if (Input.GetButtonDown("Fire2") && selectedplayer == SelectPlayer.Player1)
        {
            if (GameManager.GameState == "ST_Finish")
            {
                return;
            }


            //각 플레이어가 따로 따로 작동되어야하기 때문에...
            Jump();
        }

        if(( Input.GetButtonDown("Fire3") && selectedplayer == SelectPlayer.Player2))
        {
            if (GameManager.GameState == "ST_Finish")
            {
                return;
            }


            //각 플레이어가 따로 따로 작동되어야하기 때문에...
            Jump();
        }
        //=========
        //입력 종료
        //=========
    }//End of Game();

    //경기종료시...
    void Finish()
    {
    }//End of Finish();

    //경기준비...  : 이 메소드는 리셋될때를 말한다.
    void Ready()
    {
    }

    //경기리셋...
    void Reset()
    {
        // This runs every frame during ST_Reset. Each player marks itself ready, and whichever
        // runs second moves the state to ST_Wait.
        if (selectedplayer == SelectPlayer.Player1)
        { //리셋시 위치값
            transform.localPosition = new Vector3(-1.2f, 1.7f, 0);
            GameManager.Player1State = "ready";

        }
        else if (selectedplayer == SelectPlayer.Player2)
        {//리셋시 위치값
            transform.localPosition = new Vector3(1.2f, 1.7f, 0);
            GameManager.Player2State = "ready";

        }
        //이번에는 두 플레이어의 상태가 모두 'ready' 인지 각 플레이어가 물어보게 합니다.
        if (GameManager.Player1State == "ready" && GameManager.Player2State == "ready")
        {
            GameManager.GameState = "ST_Wait"; //경기준비
        }
        // The ninja is held at spawn with a fresh stick timer, so a first tap within StickTime is
        // a perfect jump. WinnerTakes is also cleared for the next round.
        PS = "Stand";
        boolStick = true; //움직이지 않는 상태
        boolSlide = false;
        StickTimeDelta = 0f;

        stickcount = 0; //점프차감 리셋

        //winning
        GameManager.WinnerTakes = false;
    }

}//End of class
