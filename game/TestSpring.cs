/*
 * Acts as a spring inside this object's CircleCollider2D radius. SpringTest takes the first
 * RoleBehaviour found on the fly layer in that circle and, if there is one, sends every grounded,
 * non-jumping role in the same circle jumping toward it; JustJumpNoTarget instead throws monsters
 * and roles upward at random. Each search uses the collider's stored radius at the transform
 * position, with no transform scale or collider offset applied.
 */
using UnityEngine;

public class TestSpring : MonoBehaviour
{
    public void SpringTest()
    {
        var role = GetJumpRole();
        if (role)
        {
            JumpToTarget(role);
        }
    }


    void JumpToTarget(RoleBehaviour target)
    {
        // The mask holds the single bit for the role layer; for example layer 8 gives 1 << 8 =
        // 256.
        int mask = 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_ROLE);
        float radius = GetComponent<CircleCollider2D>().radius;
        Collider2D[] colls = Physics2D.OverlapCircleAll(gameObject.transform.position, radius, mask);
        foreach (Collider2D coll in colls)
        {
            var Jump = coll.GetComponent<Jump>();
            if (Jump && Jump.JumpState == JumpState.NONE)
            {
                var roleBehaviour = coll.GetComponent<RoleBehaviour>();
                // Airborne roles are left alone, so a role already falling or jumping is not sent
                // again.
                if (roleBehaviour.CurrentGroundObj != null)
                {
                    roleBehaviour.StopMoving();
                    roleBehaviour.ForgetTarget();
                    Jump.BeginJump(target);
                    PLog.Debug("TestSpring");
                }
            }  
        }
    }
    
    void JustJumpNoTarget()
    {
        int mask = 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_MONSTER);
        mask |= 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_ROLE);
        float radius = GetComponent<CircleCollider2D>().radius;
        Collider2D[] colls = Physics2D.OverlapCircleAll(gameObject.transform.position, radius, mask);
        foreach (Collider2D coll in colls)
        {
            var rb = coll.GetComponent<Rigidbody2D>();
            if (rb)
            {
                // Velocity x lies in [-2, 2] and y in [6, 8], so each body goes mostly upward with
                // a small random sideways push.
                float x = Random.Range(-2.0f, 2.0f);
                float y = Random.Range(6.0f, 8.0f);
                rb.velocity = new Vector2(x, y);

                var roleBehaviour = coll.GetComponent<RoleBehaviour>();
                roleBehaviour.StopMoving();
                roleBehaviour.SetSpringUp();
                roleBehaviour.ForgetTarget();
                PLog.Debug("TestSpring");
            }
        }
    }

    RoleBehaviour GetJumpRole()
    {
        int mask = 1 << LayerMask.NameToLayer(ProjectDefine.LAYER_FLY);
        float radius = GetComponent<CircleCollider2D>().radius;
        Collider2D[] colls = Physics2D.OverlapCircleAll(gameObject.transform.position, radius, mask);
        foreach (Collider2D coll in colls)
        {
            var roleBehaviour = coll.GetComponent<RoleBehaviour>();
            if(roleBehaviour)
            {
                // Returns the first match in the order OverlapCircleAll gives, or null when no
                // collider has a RoleBehaviour.
                return roleBehaviour;
            }
        }
        return null;
    }    
}
