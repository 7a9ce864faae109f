/*
 * Drives the player: horizontal movement, jump and double jump, a cooldown-gated spread of
 * bullets, knockback, death and restart. Input arrives through PlayerInputControl callbacks
 * subscribed in Awake and enabled with the component. PhysicsCheck supplies the ground flag for
 * jumping and for refilling the double jump. The object survives scene loads, so Restart removes
 * it before reloading scene 0.
 */
using UnityEngine;
using UnityEngine.InputSystem;//只有引用了该空间，才能正常使用内部的方法
using UnityEngine.SceneManagement;

//玩家移动
public class PlayerController : MonoBehaviour
{
    public PlayerInputControl inputControl;
    //xy表示二维的方向变量
    public Vector2 inputDirection;

    public bool isWin;

    [Header("从其他组件获取参数")]
    private Rigidbody2D rb;

    private Transform tf;

    private PhysicsCheck physicsCheck;

    private PlayerAnimation playerAnimation;

    //调用用于播放声音的类
    private AudioSource audioS;

    public AudioClip jump;
    public AudioClip attack;
    public AudioClip hurt;
    public AudioClip die;

    [Header("计时器")]
    //计时器为攻击间隔
    private float attackCounter;
    private bool attacking;
    public float attackTime;
    private bool attackingAnimEnd;

    [Header("移动用参数")]
    public float speed;
    public float jumpForce;
    public bool doubleJump;

    [Header("控制受伤时反弹的力")]
    public float hurtForce;
    public bool isHurt;
    public bool isDead;

    [Header("尝试制作子弹")]
    public GameObject bullet;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        //实际上是实例化该类（不知道为什么还要实例化）
        inputControl = new PlayerInputControl();
        physicsCheck = GetComponent<PhysicsCheck>();
        audioS = GetComponent<AudioSource>();
        //订阅跳跃和攻击
        inputControl.GamePlayer.Jump.started += Jump;
        // Both fire only on the started phase, so holding the button gives one jump or one volley.
        inputControl.GamePlayer.Attack.started += Attack;

        playerAnimation = GetComponent<PlayerAnimation>();

        attackingAnimEnd = false;

        //当重新处理父子关系后，仍能够保留物体，举例，场景切换时不会删除物体
        DontDestroyOnLoad(this);
    
    }
    //三步骤使得游戏逻辑能够执行：首先启用Awake；一切的逻辑由Update运行；最后是监听输入
    //该函数在游戏对象启用时被调用
    private void OnEnable()
    {
        inputControl.Enable();
    }

    //在游戏对象禁用时调用
    private void OnDisable()
    {
        inputControl.Disable();
    }

    private void Update()
    {
        //read读取值
        inputDirection = inputControl.GamePlayer.Move.ReadValue<Vector2>();
        if(physicsCheck.isGround)
        {
            doubleJump = true;
        }


        if (attacking)
        {
            // The Attack action stays off until the attackTime countdown reaches zero, so each
            // volley waits for the cooldown.
            inputControl.GamePlayer.Attack.Disable();
            attackCounter -= Time.deltaTime;
            if(attackCounter <= attackTime - 0.2 && !attackingAnimEnd)
            {
                attackingAnimEnd = true;
            }
            if (attackCounter <= 0)
            {   
                attacking = false;
                inputControl.GamePlayer.Attack.Enable();
                // Enabling Attack above would reactivate it after death or a win, so the whole
                // gameplay map is switched off again here.
                if(isDead || isWin)
                    inputControl.GamePlayer.Disable();
                attackingAnimEnd = false;
            }
        }
    }
    //原本是update，会使得游戏运行的太快；现在改为与物理相关的fixedupdate
    private void FixedUpdate()
    {   
         if(!isHurt)
            Move();
    }

    public void Move()
    {
        // Time.deltaTime is the fixed step inside FixedUpdate, so speed 300 with a 0.02 step gives
        // 6 units per second.
        rb.velocity = new Vector2(inputDirection.x * speed * Time.deltaTime, rb.velocity.y);
        // With no horizontal input the facing is kept; otherwise the scale becomes ±5, which
        // bullets and PhysicsCheck read as direction.
        var moveFaceDirection = (int)transform.localScale.x;
        if (inputDirection.x > 0)
        {
            moveFaceDirection = 5;
        }
        if (inputDirection.x < 0)
        {
            moveFaceDirection= -5;
        }
        transform.localScale = new Vector3(moveFaceDirection, 5, 5);
    }
    //obj保存输入系统的信息
    private void Jump(InputAction.CallbackContext obj)
    {
        if (physicsCheck.isGround)
        {
            //为rb施加力，actor移动
            rb.AddForce(transform.up * jumpForce, ForceMode2D.Impulse);
            audioS.clip = jump;
            audioS.Play();
        }
        else
        {
            if(doubleJump)
            {
                //如果想让actor多段起跳，那就每次在rb.velocity.y基础上施加力；
                //如果想让actor一次起跳，就定义一个速度值
                rb.velocity = new Vector2(rb.velocity.x, 15.0f);
                doubleJump = false;
                audioS.clip = jump;
                audioS.Play();
            }
        }
    }

    private void Attack(InputAction.CallbackContext obj)
    {
        //和动画的交互（状态机的transitions运用）
        attacking = true;
        audioS.clip = attack;
        audioS.Play();
        attackCounter = attackTime;

        
        float number = GetComponent<Attack>().attackNumber;
        float space = GetComponent<Attack>().attackSpacing;
        // Bullets are stacked attackSpacing apart, the first sitting (number-1)/2 * attackSpacing below the
        // player: 3 bullets with spacing 0.5 give offsets -0.5, 0 and 0.5; 2 give -0.25 and 0.25.
        for(int i = 0; i < number; i++)
        {
            if (number % 2 == 0)
            {
                Instantiate(bullet, new Vector3(transform.position.x, transform.position.y - ((number / 2) - 1) * space - space / 2 + i * space, transform.position.z), transform.rotation);
                
            }
            else
            {
                Instantiate(bullet, new Vector3(transform.position.x, transform.position.y - ((number - 1) / 2) * space + i * space, transform.position.z), transform.rotation);
            }

        }
        playerAnimation.PlayerAttack();
    }

    public void GetHurt(Transform attacker)
    {
        if (!isDead)
        {
            audioS.clip = hurt;
            audioS.Play();
            // isHurt stops FixedUpdate from overwriting the knockback with input velocity.
            isHurt = true;
            rb.velocity = Vector2.zero;
            //方向及力的方向

            Vector2 dir = new Vector2(transform.position.x - attacker.position.x, 0).normalized;
            rb.AddForce(dir * hurtForce, ForceMode2D.Impulse);
            
        }
    }

    public void PlayerDead()
    {
        audioS.clip = die;
        audioS.Play();
        isDead = true;
        GetComponent<Rigidbody2D>().simulated = false;
        inputControl.GamePlayer.Disable();
        // The UI map is still enabled from OnEnable, so the restart input works while gameplay
        // input is off.
        inputControl.UI.Restart.started += Restart;
    }
    
    public void Restart(InputAction.CallbackContext obj)
    {
        Destroy(GameObject.FindGameObjectWithTag("World"));
        Destroy(GameObject.Find("UI"));
        // The player persists across loads through DontDestroyOnLoad, so it must be removed here
        // or it would carry into the reloaded scene.
        Destroy(this.gameObject);
        SceneManager.LoadScene(0);
    }
}
