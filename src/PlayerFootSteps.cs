/*
 * Plays looping footstep sounds that match the ground under the player. Each surface sound is a
 * GameObject with an AudioSource that is switched on and off with SetActive. Start builds a list
 * of box-shaped areas, each mapping a position to a walk object and a run object. PlayWalkLoop and
 * PlayRunLoop look up the first matching area, keep the chosen pair in _walk and _run, and switch
 * one of them on, while StopAllSound switches them all off. Update halves the pitch of the current
 * pair during slow motion and restores it afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerFootSteps : MonoBehaviour
{
    public Transform playersTransform;

    public GameObject concrete_wet_run;
    public GameObject concrete_wet_walk;
    public GameObject metal_sheet_walk;
    public GameObject dirt_run;
    public GameObject dirt_walk;
    public GameObject wood_walk;

    GameObject _walk;
    GameObject _run;

    private bool _walkIsSlowDown;
    private bool _runIsSlowDown;

    void Start()
    {
        // All sound objects start inactive, and concrete is the default pair, so the first lookup
        // already has a current pair to compare with.
        concrete_wet_run.SetActive(false);
        concrete_wet_walk.SetActive(false);
        metal_sheet_walk.SetActive(false);
        dirt_run.SetActive(false);
        dirt_walk.SetActive(false);
        wood_walk.SetActive(false);

        _walk = concrete_wet_walk;
        _run = concrete_wet_run;

        // Each area is a box on x and z: leftDown gives max x and max z, rightDown gives min x,
        // leftUp gives min z, and the other coordinates are ignored. For example, woodIsLeft
        // covers -10.3 < x < 9.9 and -20.13 < z < 16.9. Wood and metal pass one object for both
        // walk and run, which UpdateState switches on last when running.
        AreaRect woodIsLeft = new AreaRect(wood_walk, wood_walk, new Vector3(9.9f, 0.93f, 16.9f), new Vector3(-10.3f, 0.93f, 16.9f), new Vector3(8.36f, 0.93f, -20.13f));
        AreaRect dirtIsRight = new AreaRect(dirt_walk, dirt_run, new Vector3(6.53f, 0.93f, -20.13f), new Vector3(-23.0f, 0.93f, -20.13f), new Vector3(5.22f, 0.93f, -62.7f));
        AreaRect concreteIsRight = new AreaRect(concrete_wet_walk, concrete_wet_run, new Vector3(5.22f, 0.93f, -62.7f), new Vector3(-52.5f, 0.93f, -62.7f), new Vector3(6.66f, 0.93f, -84.07f));
        AreaRect concreteIsCemetry = new AreaRect(concrete_wet_walk, concrete_wet_run, new Vector3(-36.5f, 0.93f, -83.76f), new Vector3(-51.56f, 0.93f, -83.76f), new Vector3(-36.14f, 0.93f, -118.52f));
        AreaRect concreteIsCemetry2 = new AreaRect(concrete_wet_walk, concrete_wet_run, new Vector3(-36.5f, 0.93f, -83.76f), new Vector3(-51.56f, 0.93f, -83.76f), new Vector3(-36.14f, 0.93f, -118.52f));
        AreaRect metalIsGarage = new AreaRect(metal_sheet_walk, metal_sheet_walk, new Vector3(-28.08f, 0.93f, -99.74f), new Vector3(-36.66f, 0.93f, -99.74f), new Vector3(-28.34f, 0.93f, -109.34f));
        AreaRect woodIsGarage = new AreaRect(wood_walk, wood_walk, new Vector3(-19.34f, 0.93f, -109.34f), new Vector3(-35.38f, 0.93f, -109.34f), new Vector3(-19.74f, 0.93f, -124.43f));

        AreaRect concreteIsMarketParkinkLot = new AreaRect(concrete_wet_walk, concrete_wet_run, new Vector3(-50.0f, 0.93f, -17.6f), new Vector3(-74.0f, 0.93f, -17.6f), new Vector3(-50.2f, 0.93f, -185.2f));
        AreaRect concreteIsMarketParkinkLotBack = new AreaRect(concrete_wet_walk, concrete_wet_run, new Vector3(6.8f, 0.93f, -151.5f), new Vector3(-56.1f, 0.93f, -151.5f), new Vector3(6.5f, 0.93f, -179.0f));
        AreaRect dirtIsMarketRoof = new AreaRect(dirt_walk, dirt_run, new Vector3(-72.3f, 0.93f, -13.7f), new Vector3(-137.7f, 0.93f, -13.7f), new Vector3(-72.3f, 0.93f, -58.6f));

        AreaRect concreteIsMarketInside = new AreaRect(concrete_wet_walk, concrete_wet_run, new Vector3(-78.7f, 0.93f, -58.4f), new Vector3(-123.6f, 0.93f, -58.4f), new Vector3(-79.0f, 0.93f, -99.3f));
        AreaRect concreteIsMarketInside2 = new AreaRect(concrete_wet_walk, concrete_wet_run, new Vector3(-123.0f, 0.93f, -54.3f), new Vector3(-130.0f, 0.93f, -54.3f), new Vector3(-123.3f, 0.93f, -126.8f));
        AreaRect concreteIsMarketInside3 = new AreaRect(dirt_walk, dirt_run, new Vector3(-107.1f, 0.93f, -125.3f), new Vector3(-126.0f, 0.93f, -125.3f), new Vector3(-106.5f, 0.93f, -139.0f));

        AreaRect dirtIsGarage = new AreaRect(dirt_walk, dirt_run, new Vector3(-77.6f, 0.93f, -99.1f), new Vector3(-124.1f, 0.93f, -99.1f), new Vector3(-78.3f, 0.93f, -138.7f));

        // Only this area passes a height, so it also requires y above 22. A player at y 23.8
        // inside its x and z range hears dirt, while one at ground level 0.93 gets no match from
        // it.
        AreaRect dirtIsRoof1 = new AreaRect(dirt_walk, dirt_run, new Vector3(11.3f, 23.8f, 2.7f), new Vector3(-170f, 23.8f, 2.7f), new Vector3(10.4f, 23.8f, -359.0f), 22.0f);
        // Order matters: UpdateFootStepAudio uses the first area that matches, so where boxes
        // overlap, such as the market parking lot and the market roof near x -73, the area added
        // earlier wins.
        _areas.Add(woodIsLeft);
        _areas.Add(dirtIsRight);
        _areas.Add(concreteIsRight);
        _areas.Add(concreteIsCemetry);
        _areas.Add(concreteIsCemetry2);
        _areas.Add(metalIsGarage);
        _areas.Add(woodIsGarage);

        _areas.Add(concreteIsMarketParkinkLot);
        _areas.Add(concreteIsMarketParkinkLotBack);
        _areas.Add(dirtIsMarketRoof);

        _areas.Add(concreteIsMarketInside);
        _areas.Add(concreteIsMarketInside2);
        _areas.Add(concreteIsMarketInside3);

        _areas.Add(dirtIsGarage);

        _areas.Add(dirtIsRoof1);
    }

    private List<AreaRect> _areas = new List<AreaRect>();

    /// <summary>
    /// One rectangular ground area with the walk and run sound objects used inside it; the optional
    /// height makes it match only above a given y.
    /// </summary>
    private class AreaRect
    {
        private GameObject _walkAudioClip;
        private GameObject _runAudioClip;
        private Vector3 _leftDown;
        private Vector3 _rightDown;
        private Vector3 _leftUp;
        private bool _checkY;
        private float _y;

        public AreaRect(GameObject walkAudioClip, GameObject runAudioClip, Vector3 leftDown, Vector3 rightDown, Vector3 leftUp)
        {
            _walkAudioClip = walkAudioClip;
            _runAudioClip = runAudioClip;
            _leftDown = leftDown;
            _rightDown = rightDown;
            _leftUp = leftUp;
        }
        public AreaRect(GameObject walkAudioClip, GameObject runAudioClip, Vector3 leftDown, Vector3 rightDown, Vector3 leftUp, float y)
        {
            _checkY = true;
            _y = y;
            _walkAudioClip = walkAudioClip;
            _runAudioClip = runAudioClip;
            _leftDown = leftDown;
            _rightDown = rightDown;
            _leftUp = leftUp;
        }

        /// <summary>
        /// Outputs null for both objects when the position is outside the box or at or below the
        /// height limit. A position exactly on an edge also gets null, since every test is strict.
        /// </summary>
        public void GetStepAudio(Vector3 PlayerPosition, out GameObject walk, out GameObject run)
        {
            walk = null;
            run = null;
            if (_leftDown.x > PlayerPosition.x &&
                _rightDown.x < PlayerPosition.x &&
                _leftDown.z > PlayerPosition.z &&
                _leftUp.z < PlayerPosition.z)
            {
                if (_checkY)
                {
                    if (PlayerPosition.y > _y)
                    {
                        walk = _walkAudioClip;
                        run = _runAudioClip;
                    }
                }
                else
                {
                    walk = _walkAudioClip;
                    run = _runAudioClip;
                }
            }
        }
    }

    private byte _movingState = 0;
    // 0 - none
    // 1 - walk
    // 2 - run

    void UpdateState(bool isRunning)
    {
        // Everything is switched off first so that only the chosen object ends active. For wood
        // and metal, where walk and run are one object, the second SetActive leaves it on.
        StopAllSound();
        if (isRunning)
        {
            _movingState = 2;
            _walk.SetActive(false);
            _run.SetActive(true);
        }
        else
        {
            _movingState = 1;
            _run.SetActive(false);
            _walk.SetActive(true);
        }
    }

    /// <summary>
    /// Areas are tried in list order, and areas that don't match fall through the else-if below.
    /// When no area matches and a pair is already current, the pair and _movingState are left
    /// unchanged, so the last surface keeps playing.
    /// </summary>
    void UpdateFootStepAudio(bool isRunning)
    {
        GameObject walk = null;
        GameObject run = null;

        foreach (var item in _areas)
        {
            item.GetStepAudio(playersTransform.position, out walk, out run);

            // With no current pair, the first area's result is taken as it is and the loop ends.
            if (_walk == null)
            {
                _walk = walk;
                _run = run;

                UpdateState(isRunning);
                return;
            }
            else if (walk != null)
            {
                // On the same surface the sound is restarted only when switching between walk and
                // run, so repeated calls in the same mode leave the loop playing without a break.
                if (walk.GetInstanceID() == _walk.GetInstanceID())
                {
                    if (isRunning && _movingState != 2)
                    {
                        UpdateState(isRunning);
                    }
                    if (!isRunning && _movingState != 1)
                    {
                        UpdateState(isRunning);
                    }
                }
                else
                {
                    // The old surface's loops go back to normal pitch; Update sets the new ones.
                    _walk.GetComponent<AudioSource>().pitch = 1.0f;
                    _run.GetComponent<AudioSource>().pitch = 1.0f;
                    _walkIsSlowDown = _runIsSlowDown = false;
                    _walk = walk;
                    _run = run;

                    UpdateState(isRunning);
                }
                return;
            }
        }

        // Falls back to concrete only when no pair is current and the last area checked gave
        // nothing.
        if (walk == null && _walk == null)
        {
            _walk = concrete_wet_walk;
            _run = concrete_wet_run;

            UpdateState(isRunning);
        }
    }

    /// <summary>
    /// Resetting _movingState to 0 makes the next walk or run call on the same surface switch a
    /// sound on again.
    /// </summary>
    public void StopAllSound()
    {
        _movingState = 0;
        if (_walk != null)
        {
            _walk.SetActive(false);
            _run.SetActive(false);
        }

        concrete_wet_run.SetActive(false);
        concrete_wet_walk.SetActive(false);
        metal_sheet_walk.SetActive(false);
        dirt_run.SetActive(false);
        dirt_walk.SetActive(false);
        wood_walk.SetActive(false);
    }

    /// <summary>
    /// Entry points for other components; the two differ only in the isRunning flag they pass.
    /// </summary>
    public void PlayRunLoop()
    {
        UpdateFootStepAudio(true);
    }

    public void PlayWalkLoop()
    {
        UpdateFootStepAudio(false);
    }

    /// <summary>
    /// The slow-down flags make each pitch change happen once per transition instead of every
    /// frame. Example: entering slow motion sets both current sources to 0.5 on the first frame,
    /// and leaving it sets them back to 1.0. Wood and metal share one object for walk and run, so
    /// both blocks act on the same AudioSource.
    /// </summary>
    void Update()
    {
        if(_walk != null)
        {
         if(TimeManager.Instance != null &&     TimeManager.Instance.IsSlowMotion())
            {
                if (!_walkIsSlowDown)
                {
                    _walk.GetComponent<AudioSource>().pitch = 0.5f;
                    _walkIsSlowDown = true;
                }
            }
            else
            {
                if(_walkIsSlowDown)
                {
                    _walk.GetComponent<AudioSource>().pitch = 1.0f;
                    _walkIsSlowDown = false;
                }
            }
        }
        if (_run != null)
        {
            if (TimeManager.Instance != null && TimeManager.Instance.IsSlowMotion())
            {
                if (!_runIsSlowDown)
                {
                    _run.GetComponent<AudioSource>().pitch = 0.5f;
                    _runIsSlowDown = true;
                }
            }
            else
            {
                if (_runIsSlowDown)
                {
                    _run.GetComponent<AudioSource>().pitch = 1.0f;
                    _runIsSlowDown = false;
                }
            }
        }
    }
}
