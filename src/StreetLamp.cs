/*
 * Makes a street lamp flicker at random intervals. Start caches the light cone and lamp materials
 * and their original emission colours. Update then cycles between a waiting phase and a flicker
 * phase that lasts one length of the flicker sound. During flicker the emission is rescaled every
 * frame; afterwards the originals are restored and the next start is drawn between FromTime and
 * ToTime seconds ahead.
 */
using UnityEngine;

public class StreetLamp : MonoBehaviour
{
    public float FromTime = 10;
    public float ToTime = 20;

    public MeshRenderer coneMeshRenderer;
    public MeshRenderer lampMeshRenderer;

    public AudioClip FlickeringSound;

    public bool EnableFlickle = false;

    private Material _coneMaterial;
    private Material _lampMaterial;

    AudioSource AudioPlayer;

    private bool isFlickring = false;
    private float flickeringStart = 0;
    private float flickeringEnd = 0;

    private float _audioLength;

    private Color LightConeColor;
    private Color LightConeEmissionColor;
    private Color LampLightColor;
    private Color LampLightEmissionColor;

    private void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
        AudioPlayer.clip = FlickeringSound;

        if (EnableFlickle)
        {
            // Materials are matched by name substring and only the first match is kept.
            foreach (Material mat in coneMeshRenderer.materials)
            {
                if (mat.name.Contains("LightCone"))
                {
                    _coneMaterial = mat;

                    LightConeColor = _coneMaterial.color;
                    LightConeEmissionColor = _coneMaterial.GetColor("_EmissionColor");
                    break;
                }
            }

            foreach (Material mat in lampMeshRenderer.materials)
            {
                if (mat.name.Contains("LampLight"))
                {
                    _lampMaterial = mat;

                    LampLightColor = _lampMaterial.color;
                    LampLightEmissionColor = _lampMaterial.GetColor("_EmissionColor");
                    break;
                }
            }

            float time = Random.Range(FromTime, ToTime);
            flickeringStart = Time.time + time;

            _audioLength = FlickeringSound.length;

            // Starting in the flicker state with flickeringEnd still 0 sends the first Update
            // after time passes 0 into the reset branch, which restores the colours and schedules
            // the next start.
            isFlickring = true;
        }
    }

    private void Update()
    {
        if (EnableFlickle)
        {
            // Flicker begins only after the scheduled start and lasts one clip length, e.g. a 2
            // second clip gives flickeringEnd = now + 2.
            if (!isFlickring && Time.time > flickeringStart)
            {
                AudioPlayer.Stop();
                AudioPlayer.pitch = Random.Range(0.95f, 1.1f);
                AudioPlayer.Play();
                isFlickring = true;
                flickeringEnd = Time.time + _audioLength;
            }

            if (isFlickring && flickeringEnd > Time.time)
            {
                // The scale 2^exponent / divisor runs from 2^0/10 = 0.1 to 2^0.16/3 ≈ 0.37 of the
                // stored emission; the cone also gets a random alpha of 0–3 before scaling.
                float intensity = Random.Range(0.0f, 3.0f);
                float exponent = Random.Range(0.0f, 0.16f);
                float divisor = Random.Range(3.0f, 10.0f);

                _coneMaterial.SetColor("_EmissionColor", new Color(LightConeEmissionColor.r, LightConeEmissionColor.g, LightConeEmissionColor.b, intensity) * (Mathf.Pow(2, exponent) / divisor));
                _lampMaterial.SetColor("_EmissionColor", new Color(LampLightEmissionColor.r, LampLightEmissionColor.g, LampLightEmissionColor.b, LampLightEmissionColor.a) * (Mathf.Pow(2, exponent) / divisor));
            }

            // After the clip length elapses, the original emission is restored and the next wait
            // is drawn, 10–20 seconds with the defaults.
            if (isFlickring && Time.time > flickeringEnd)
            {

                _coneMaterial.SetColor("_EmissionColor", LightConeEmissionColor);
                _lampMaterial.SetColor("_EmissionColor", LampLightEmissionColor);

                float time = Random.Range(FromTime, ToTime);
                flickeringStart = Time.time + time;
                isFlickring = false;
            }
        }
    }
}
