/*
 * A visual tracer: a LineRenderer from start to end that fades out and then deactivates itself.
 * Init must run first, because it fetches the line renderer and sets up its material. StartFly
 * resets alpha to 0.25, places both ends and shows the line. Update then lowers alpha by 3 per
 * second, so the tracer lasts about 0.08 seconds.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{

    LineRenderer lineRender;
    protected int damage;
    protected float range;
    float alpha = 1f;
    protected float moveSpeed = 50f;

    public virtual void Init()
    {
        gameObject.SetActive(false);
        lineRender = GetComponent<LineRenderer>();

        if (lineRender != null)
        {
            lineRender.material = new Material(Shader.Find("Particles/Additive"));
            lineRender.material.SetColor("_TintColor", new Color(1f, 0.25f, 0f, 0.5f));
            lineRender.startWidth = 0.05f;
            lineRender.endWidth = 0.05f;
        }
    }

    protected virtual void Update()
    {
        if (gameObject.activeSelf)
        {
            alpha -= Time.deltaTime*3f;
            SetAlphaColor(alpha);
            if (alpha <= 0f)
            {
                alpha = 0f;
                gameObject.SetActive(false);
            }
        }
    }

    void SetAlphaColor(float value)
    {
        Color colStart = Color.yellow;
        Color colEnd = new Color(1f, 0.25f, 0f, 0.5f);
        colEnd.a = value;
        colStart.a = value;
        lineRender.SetColors(colStart, colEnd);
    }


    public virtual void StartFly(Vector3 start, Vector3 end, Vector3 dir, float inSpeed, int inDamage, float inRange)
    {
        alpha = 0.25f;
        SetAlphaColor(alpha);

        gameObject.SetActive(true);
        lineRender.SetPosition(0, start);
        lineRender.SetPosition(1, end);
    }
}
