/*
 * Drives a melee slime that waits and patrols, then chases. A chase starts once the Player is in
 * range in front of it, or after it recovers from a hit. FixedUpdate keeps the wait/patrol timer,
 * the getHurt stun and the chase timer, and calls Chase on each physics step while moveCounter is
 * not negative. Chase faces the player, walks, and jumps at edges, at walls or toward a higher
 * player. JumpPoint triggers set pointAllowJump through EnterJumpPoint and ExitJumpPoint.
 */
using UnityEngine;

public class Slime : MonoBehaviour
{
    //世界类中该物体对应的胜利情况
    public int enemyIndex;

    //小怪速度
    public float speed;

    //追逐速度增加值
    public float chaseAddSpeed;

    //小怪速度缓存
    private float speedTemp;

    //受击后硬直的持续时间
    public float hurtTime;

    //追踪触发半径的平方
    public float chaseRadius;

    //小怪受击前状态缓存
    private float cacheHurtTime;

    //在产生坡度时判断小怪是否会过坡的变量
    public bool pointAllowJump;
    public bool groundAllowJump;
    //dallyingTime行走时间不够时，防止小怪因位于碰撞体的边缘而无脑跳
    public bool pauseChase;

    //小怪的组件们
    private PhysicsCheck pc;
    private Rigidbody2D rb;
    private Animator anim;
    //小怪受击判定
    [HideInInspector] public int getHurt;

    //面向的方向
    private Vector3 faceDir;

    //角色们
    private Transform pltf;
    private PhysicsCheck plpc;

    //小怪等待时间
    public float waitTime;
    public bool waiting;

    //小怪巡逻时间
    public float patrolTime;
    public bool patrolling;

    //追逐时间和状态
    public float chaseTime;
    public bool chasing;

    //追逐中断容忍时间
    public float chaseTryTime;

    //冲怪
    public float chaseColdDownTime;

    //计时器
    public float moveCounter;
    public float chaseTryCounter;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        pc = GetComponent<PhysicsCheck>();
        pltf = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        plpc = GameObject.FindGameObjectWithTag("Player").GetComponent<PhysicsCheck>();
        // speedTemp keeps the walking speed. Chase raises speed from it, and the end of a chase
        // restores it.
        speedTemp = speed;

        getHurt = 0;
        cacheHurtTime = hurtTime;

        // The slime begins in the waiting phase, so it stands still for waitTime before its first
        // patrol.
        moveCounter = waitTime;
        waiting = true;
        patrolling = false;

        chaseTryCounter = chaseTryTime;

        //棕色小怪死亡是否被记录，是的话则！释放！
        if (GameObject.FindGameObjectWithTag("World").GetComponent<World>().enemyKilled[enemyIndex])
        {
            // Destroy takes effect at the end of the frame, so the lines above have already run
            // for a slime that is recorded as killed.
            Destroy(gameObject);
        }
    }

    // FixedUpdate is called every fixed framerate frame
    void FixedUpdate()
    {
        //当小怪前路下方和前方沒有地块而在地上时或小怪前面沒有地面而在地上时，设置第二块判定为fals地可跳
        if ((!pc.faceGround && pc.isGround) || (pc.faceTouchWall && pc.isGround))
        {
            // groundAllowJump is true on ground when a drop or a wall lies ahead. Chase reads it
            // together with pointAllowJump to decide whether the slime may jump.
            groundAllowJump = true;
        }
        else
        {
            groundAllowJump = false;
        }

        //0.2为一到左边是1，右边是-1的缩放值
        faceDir = new Vector3(-transform.localScale.x * 0.2f, 0, 0);

        //播放跑动动画
        anim.SetFloat("speedX", Mathf.Abs(rb.velocity.x));
        anim.SetFloat("speedY", rb.velocity.y);



        //计算小怪移动时间和等待时间，当不在追踪时
        if (chasing == false)
        {
            if (waiting == true)
            {
                moveCounter -= Time.deltaTime;
                if (moveCounter <= 0f)
                {
                    waiting = false;
                    patrolling = true;
                    moveCounter = patrolTime;
                }
            }
            // This check runs in the same step as the switch above, so a new patrol phase loses
            // one deltaTime straight away.
            if (patrolling == true)
            {
                moveCounter -= Time.deltaTime;
                if (moveCounter <= 0f)
                {
                    waiting = true;
                    patrolling = false;
                    moveCounter = waitTime;
                }
            }
        }

        //小怪自由移动和受击逻辑
        if (getHurt == 0)
        {
            if (patrolling == true && chasing == false)
            {
                //走
                Move();
            }
            else if (waiting == true && chasing == false)
            {
                //停
                rb.velocity = new Vector2(0, rb.velocity.y);
            }

            //当小先前面一个碰撞体时或当前在地上不追踪且在多于一个立脚点时，小怪转变方向
            if ((pc.faceTouchWall || (!pc.faceGround && pc.isGround)) && chasing == false)
            {
                // With localScale.x at 5, faceDir.x is -1, and this line sets localScale.x to -5,
                // which reverses faceDir on the next step. The 5 must match the 0.2 factor.
                transform.localScale = new Vector3(faceDir.x * 5f, 5f, 1);
            }
        }
        else if (getHurt == 1)
        {
            //停下反弹动作，血量战胜见角色类
            getHurt++;
            // Zeroes both velocity components once. getHurt then stays above 1 while the stun
            // timer below runs.
            rb.velocity = new Vector2(0, 0);
        }
        else if (getHurt > 1)
        {
            //减几秒状态再回归getHurt=0
            cacheHurtTime -= Time.deltaTime;
        }

        //减血小怪硬直后把模式调整为追踪,累计到1时反弹动作，等于2时停止
        if (cacheHurtTime <= 0f)
        {
            // When the stun ends the slime always starts a chase with a fresh chaseTime, even if
            // the player is out of range.
            getHurt = 0;
            cacheHurtTime = hurtTime;
            chasing = true;
            moveCounter = chaseTime;
        }


        //判断角色距离和是否与脸同方向的判定
        if ((transform.position - pltf.position).sqrMagnitude <= chaseRadius && (transform.position.x - pltf.position.x) * faceDir.x < 0f)
        {
            // The player is ahead when (self.x - player.x) * faceDir.x is negative: at x 2, facing
            // -1, with the player at 0, the product is -2. chaseRadius is the squared range.
            chasing = true;
            moveCounter = chaseTime;
        }

        ///小怪追踪逻辑
        if (chasing == true)
        {
            //追踪时间开始倒数，追踪中断时不倒数
            if (pauseChase == false)
            {
                // The chase timer stops while paused, so a pause on its own never ends the chase.
                moveCounter -= Time.deltaTime;
            }

            //还在追踪时间时执行追踪函数，不到时则切回平时
            if (moveCounter >= 0f)
            {
                Chase();
            }
            else
            {
                chasing = false;
                speed = speedTemp;
            }
        }
    }

    //小怪行走
    public void Move()
    {
        // Time.deltaTime inside FixedUpdate is the fixed step, so speed 300 with a 0.02 s step
        // gives 6 units per second along faceDir.
        rb.velocity = new Vector2(faceDir.x * speed * Time.deltaTime, rb.velocity.y);
    }

    //小怪追踪
    public void Chase()
    {
        //追踪速度=正常速度+追踪增加速度
        speed = speedTemp + chaseAddSpeed;

        //追踪倒计时开始运行时不重置对z追踪，否则获得到追踪目标型保持倒计时重置
        if (pauseChase == false)
        {
            //当相对方向与角色方向不同时反转方向
            if ((transform.position.x - pltf.position.x) * faceDir.x >= 0)
            {
                // A product of zero or more means the player is level with the slime or behind it,
                // so the slime turns using the same flip as in FixedUpdate.
                transform.localScale = new Vector3(faceDir.x * 5f, 5f, 1);
            }

            //当Y轴距离相差不到0.5时不要移除追踪行走
            if(transform.position.y - pltf.position.y > -0.5 && transform.position.y - pltf.position.y < 0.5)
            {
                // Keeps the pause countdown full while the player is within 0.5 vertically. A
                // larger gap lets the countdown run out.
                chaseTryCounter = chaseTryTime;
            }
        }

        //当小怪Y轴高于角色不到0.5且小怪前面不是立脚点或前面是墙，或小怪Y轴低于角色至少0.1距离时，并且在地板在允许的跳跃区域内时则跳跃
        if ((((transform.position.y - pltf.position.y < 0.5) && (!pc.faceGround || pc.faceTouchWall)) || (transform.position.y - pltf.position.y < -0.1)))
        {
            // The condition above holds when the slime is under 0.5 above the player with no
            // ground or a wall ahead, or more than 0.1 below the player. For example, 0.3 above
            // causes a jump only at an edge or a wall. A jump sets the vertical speed to 18.
            if(pc.isGround && plpc.isGround)
            {
                if (pointAllowJump || groundAllowJump)
                {
                    rb.velocity = new Vector2(rb.velocity.x, 18f);
                }
            }
        }
        //当Pauseing且小怪所在的点允许跳时跳
        if(pauseChase)
        {
            if (pointAllowJump || groundAllowJump)
            {
                // While paused, the slime jumps whenever a jump permission holds, wherever the
                // player is. Through pointAllowJump this can happen even off the ground.
                rb.velocity = new Vector2(rb.velocity.x, 18f);
            }
        }

        //只有状态正常时行走
        if (getHurt == 0)
        {
            // Move uses the chase speed set at the top of Chase.
            Move();
        }

        //小怪在追踪时如果追踪中断容忍时间过去时，开始暂停追踪
        chaseTryCounter -= Time.deltaTime;
        // The first expiry starts a pause lasting chaseColdDownTime. The next expiry ends the
        // pause and restarts the chase with a full chaseTime.
        if (chaseTryCounter <= 0 && pauseChase == false)
        {
            pauseChase = true;
            chaseTryCounter = chaseColdDownTime;
        }
        else if (chaseTryCounter <= 0)
        {
            pauseChase = false;
            chaseTryCounter = chaseTryTime;
            moveCounter = chaseTime;
        }
    }

    //当小怪触碰在斜率上时将变量设为可跳
    public void EnterJumpPoint()
    {
        // JumpPoint calls this while the slime stays in its trigger and calls ExitJumpPoint when
        // the slime leaves. The jump checks in Chase read the flag.
        pointAllowJump = true;
    }
    //当小怪离开触碰在斜率上时时将变量设为不可跳
    public void ExitJumpPoint()
    {
        pointAllowJump = false;
    }
}
