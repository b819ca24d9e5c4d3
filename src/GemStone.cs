/*
 * Sets up a gem stone effect: it finds its glow, spark particles and circle animation in Awake,
 * then applies the configured colours and playback speed in Start.
 */
using UnityEngine;

public class GemStone : MonoBehaviour 
{
    private MeshRenderer glowRenderer;
    public Color lightColor;
    public Color sparkColor;

    private ParticleSystem sparkParticle;
    private Animation circleAnimation;

    public float anmationSpeed = 1;

    void Awake()
    {
        glowRenderer = transform.FindChild("Glow").GetComponent<MeshRenderer>();
        sparkParticle = transform.FindChild("GemStoneEffect/Pivot/Drop Particle System").GetComponent<ParticleSystem>();
        circleAnimation = transform.FindChild("GemStoneEffect/Pivot").GetComponent<Animation>();
    }

    void Start()
    {
        // Renderer.material gives this object its own material instance, so the tint affects only
        // this stone.
        glowRenderer.material.SetColor("_TintColor", lightColor);
        sparkParticle.GetComponent<Renderer>().material.color = sparkColor;

        SetAnimationSpeed(anmationSpeed);
    }

    void SetAnimationSpeed(float _speed)
    {
        // Changes the speed of the default clip's animation state. 1 is normal speed and 2 is
        // double speed.
        circleAnimation[circleAnimation.clip.name].speed = _speed;
    }
}
