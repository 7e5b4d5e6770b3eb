using UnityEngine;

/// <summary>
/// Anything on the level grid: wall, block, monster or the hero. Holds its cell and lives,
/// and slides its transform to its cell at world position (x, 0, y).
/// </summary>
public class SceneObject : MonoBehaviour
{
    public enum Actions
    {
        ide,
        walk,
        push,
        hit,
        skill,
    }

    public enum Kind
    {
        Wall,
        Block,
        Monster,
        Hero,
    }

    public int id;
    /// <summary>SceneObjectData, MonsterData or RoleData key.</summary>
    public string cfgid;
    public Kind kind;
    public int x;
    public int y;
    /// <summary>Lives left.</summary>
    public int live;
    /// <summary>Stage time until which a hit does not count (grace time).</summary>
    public float grace_end;
    /// <summary>Monster: seconds gathered toward its next step.</summary>
    public float step_wait;
    public HeadInfo head;
    public Animator A;

    Vector3 move_from;
    Vector3 move_to;
    float move_time;
    float move_elapsed;

    /// <summary>
    /// Back to the default state, so a pooled object starts clean.
    /// </summary>
    public void R2Def()
    {
        live = 0;
        grace_end = 0;
        step_wait = 0;
        head = null;
        move_time = 0;
        move_elapsed = 0;
    }

    /// <summary>
    /// Plays an action's animation for time seconds, then idle; the art is a blank placeholder, so
    /// nothing shows.
    /// </summary>
    public void PlayAction(Actions a, float time)
    {
    }

    /// <summary>
    /// Puts the object on cell (cx, cy) at once.
    /// </summary>
    public void SetCell(int cx, int cy)
    {
        x = cx;
        y = cy;
        move_time = 0;
        transform.position = new Vector3(cx, 0, cy);
    }

    /// <summary>
    /// Takes cell (cx, cy) now and slides the transform there over time seconds.
    /// </summary>
    public void MoveTo(int cx, int cy, float time)
    {
        x = cx;
        y = cy;
        move_from = transform.position;
        move_to = new Vector3(cx, 0, cy);
        move_time = time;
        move_elapsed = 0;
        if (time <= 0)
        {
            transform.position = move_to;
        }
    }

    /// <summary>True while the transform is still between two cells.</summary>
    public bool IsMoving()
    {
        return move_time > 0 && move_elapsed < move_time;
    }

    protected virtual void Update()
    {
        if (move_time > 0 && move_elapsed < move_time && !Game.GetInstence().IsPause())
        {
            move_elapsed += Time.deltaTime;
            float t = Mathf.Min(1f, move_elapsed / move_time);
            transform.position = move_from + (move_to - move_from) * t;
        }
    }
}
