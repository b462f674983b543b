/*
 * Plays one Animation clip from a start point to an end point measured in clip lengths, so a run
 * can span several passes, and each completed pass turns on the next star sprite. InitAnimation
 * places the clip paused at the start point, StartAnimation sets it moving, and Update counts
 * passes, rewinds the clip after each one and stops once the end point is reached. While the clip
 * moves forward, a UICenterOnChild is kept enabled and, if isRotating is set, LateUpdate turns it
 * to face the direction its parent is moving. OnEnable clears the pass count and hides every star.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VelvoNia.UIParts
{
    public class AnimatedObject : MonoBehaviour
    {
        public Animation animation;
        public UICenterOnChild centerUIObject;
        public bool isRotating;
        /// <summary>
        /// Stars are lit in list order, one per completed pass; passes beyond the list length light
        /// nothing.
        /// </summary>
        public List<UISprite> stars;

        /// <summary>
        /// Absolute stopping point in seconds across all passes: endRatio times the clip length.
        /// </summary>
        private float endTime;
        private float speed;
        private bool running;
        /// <summary>
        /// Whole passes already played; the overall position is length * loopCount + time.
        /// </summary>
        private int loopCount;
        /// <summary>
        /// Heading in degrees (0 to 360) applied on the previous LateUpdate, so each frame rotates
        /// only by the change.
        /// </summary>
        private float lastDirection;
        /// <summary>
        /// The parent's last three positions, newest first; their average is the reference point
        /// for the heading in LateUpdate, which damps single-frame jumps.
        /// </summary>
        private Vector2 lastPos;
        private Vector2 lastPos2;
        private Vector2 lastPos3;
        /// <summary>
        /// The state that is driven; when the Animation holds several states, the last one
        /// enumerated is used.
        /// </summary>
        private AnimationState playback;

        void OnEnable()
        {
            endTime = 0f;
            speed = 0f;
            loopCount = 0;
            running = false;
            lastDirection = 0f;
            // Freezes every state at speed 0 until StartAnimation supplies a speed.
            foreach (AnimationState state in animation)
            {
                state.speed = 0f;
                playback = state;
            }
            foreach (var star in stars)
            {
                NGUITools.SetActive(star.gameObject, false);
            }
            if (isRotating)
            {
                Vector2 pos = centerUIObject.transform.parent.localPosition;
                // Seeds the whole history with the current position so the first average is a real
                // point.
                lastPos3 = pos;
                lastPos2 = pos;
                lastPos = pos;
            }
            if (centerUIObject != null)
            {
                // Starting tilt; LateUpdate only adds relative turns, so the final z rotation is
                // -30 plus the heading.
                centerUIObject.transform.eulerAngles = new Vector3(0, 0, -30);
            }
        }

        void Update()
        {
            if (running)
            {
                if (animation.isPlaying)
                {
                    // Stops mid-pass once the overall position reaches endTime. Example: length 2
                    // s, loopCount 2, endTime 4.5 s: stops when time reaches 0.5 s.
                    if (((playback.length * loopCount) + playback.time) >= endTime - float.Epsilon)
                    {
                        StopAnimation();
                    }
                }
                else if (!animation.isPlaying)
                {
                    // The clip finished a pass on its own. If the end of this pass already reaches
                    // endTime the run is over; otherwise rewind, light the star for the finished
                    // pass and play again.
                    if (playback.length * (loopCount + 1) >= endTime - float.Epsilon)
                    {
                        StopAnimation();
                    }
                    else
                    {
                        playback.speed = speed;
                        playback.time = 0f;
                        if (stars.Count > loopCount)
                        {
                            NGUITools.SetActive(stars[loopCount].gameObject, true);
                        }
                        loopCount++;
                        StartAnimation();
                    }
                }
            }
            if (centerUIObject != null)
            {
                // The centering component is active only while the clip moves forward; paused or
                // stopped, it is switched off.
                if (animation.isPlaying && playback.speed > 0)
                {
                    if (!centerUIObject.enabled) centerUIObject.enabled = true;
                    centerUIObject.CenterOn(centerUIObject.transform);
                }
                else if (centerUIObject.enabled)
                    centerUIObject.enabled = false;
            }
        }

        void LateUpdate()
        {
            if (isRotating && centerUIObject != null)
            {
                if (animation.isPlaying && playback.speed > 0)
                {
                    Vector3 newPos = centerUIObject.transform.parent.localPosition;
                    Vector2 newPosV2 = new Vector2(newPos.x, newPos.y);
                    // Heading is the angle from the average of the last three positions to the new
                    // one, measured from +x. Vector2.Angle gives 0 to 180, so the cross product's
                    // z (equal to the y offset) picks the lower half: a point straight below the
                    // average gives 90, turned into 270.
                    Vector3 centerPos = new Vector3(((lastPos + lastPos2 + lastPos3) / 3).x, ((lastPos + lastPos2 + lastPos3) / 3).y, 0f);
                    float angle = Vector2.Angle(Vector2.right, newPosV2 - ((lastPos + lastPos2 + lastPos3) / 3));
                    Vector3 dot = Vector3.Cross(new Vector3(1.0f, 0.0f, 0.0f), newPos - centerPos);
                    if (dot.z < 0.0f)
                        angle = 360 - angle;
                    // Turns by the change in heading only, keeping total rotation at starting tilt
                    // plus current heading.
                    centerUIObject.transform.Rotate(0.0f, 0.0f, angle - lastDirection);
                    lastDirection = angle;
                    // Shifts the history, dropping the oldest position.
                    lastPos3 = lastPos2;
                    lastPos2 = lastPos;
                    lastPos = newPosV2;
                }
            }
        }

        /// <summary>
        /// Ratios are in passes of the clip, 1.0 being one full pass. Whole passes above 1 go into
        /// loopCount and light their stars, added to any earlier count, which only OnEnable clears.
        /// Example: length 2 s, InitAnimation(1.5, 2.25, s): loopCount becomes 1, star 0 shows,
        /// time is set to 1 s and endTime to 4.5 s. The clip is left playing at speed 0 until
        /// StartAnimation.
        /// </summary>
        public void InitAnimation(float startRatio, float endRatio, float _speed)
        {
            StopAnimation();
            while (startRatio > 1.0)
            {
                startRatio -= 1.0f;
                if (stars.Count > loopCount)
                {
                    NGUITools.SetActive(stars[loopCount].gameObject, true);
                }
                loopCount++;
            }
            speed = _speed;
            if (playback == null)
            {
                foreach (AnimationState state in animation)
                {
                    state.speed = 0f;
                    playback = state;
                }
            }
            endTime = endRatio * playback.length;
            playback.speed = 0f;
            playback.time = startRatio * (playback.length);
            animation.Play();
        }

        /// <summary>
        /// Resumes at the stored speed and marks the run active so Update starts counting passes.
        /// </summary>
        public void StartAnimation()
        {
            if (playback != null && animation != null)
            {
                playback.speed = speed;
                if (!animation.isPlaying)
                {
                    animation.Play();
                }
            }
            running = true;
        }

        /// <summary>
        /// Pauses the state and stops the clip; loopCount is kept, so GetAnimationRatio still
        /// reports the position reached.
        /// </summary>
        public void StopAnimation()
        {
            if (playback != null && animation != null)
            {
                playback.speed = 0f;
                if (animation.isPlaying)
                {
                    animation.Stop();
                }
            }
            running = false;
        }

        /// <summary>
        /// Progress in passes: loopCount plus the fraction of the current pass. In the gap after a
        /// pass ends and before Update rewinds the clip, that pass counts as complete.
        /// </summary>
        public float GetAnimationRatio()
        {
            if (!animation.isPlaying && running)
                return loopCount + 1;
            return (playback.time / playback.length) + loopCount;
        }

        public bool IsRunning
        {
            get
            {
                return running;
            }
        }
    }
}
