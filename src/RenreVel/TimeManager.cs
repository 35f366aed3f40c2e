/*
 * Keeps one time-scale multiplier per TimeGroup and hands out frame and fixed step lengths scaled
 * by it, through static members that all read the single instance set in Awake. Each step is
 * clamped to 1/15 s before scaling, so a stalled frame never yields a huge step.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RenreVel {
    public class TimeManager : MonoBehaviour {
        public enum TimeGroup {
            game,
            menu
        }

        const float MIN_FPS = 15f;
        const float MAX_TIMESTEP = 1 / MIN_FPS;
        static TimeManager instance;

        /// <summary>
        /// Indexed by casting TimeGroup to int, so entry order must follow the enum order; Awake
        /// adds one 1f per enum name.
        /// </summary>
        List<float> groupScales = new List<float>();

        public void Awake() {
            // Every static member goes through this field, so any call before Awake runs
            // dereferences null.
            instance = this;

            foreach (string groupName in System.Enum.GetNames(typeof(TimeGroup))) {
                groupScales.Add(1f);
            }

            Application.targetFrameRate = 60;
        }

        public static float deltaTime {
            get {
                return GetDeltaTime(TimeGroup.game);
            }
        }

        public static float fixedDeltaTime {
            get {
                return GetFixedDeltaTime(TimeGroup.game);
            }
        }

        public static float timeScale {
            get {
                return GetTimeScale(TimeGroup.game);
            }
            set {
                SetTimeScale(value, TimeGroup.game);
            }
        }

        public static float GetDeltaTime(TimeGroup group = TimeGroup.game) {
            // Uses unscaled time so only the group scale applies; for example a 0.2 s hitch
            // becomes min(0.0667, 0.2) × 0.5 ≈ 0.033 at scale 0.5.
            return Mathf.Min(MAX_TIMESTEP, Time.unscaledDeltaTime) * instance.groupScales[(int)group];
        }

        public static float GetFixedDeltaTime(TimeGroup group = TimeGroup.game) {
            return Mathf.Min(MAX_TIMESTEP, Time.fixedDeltaTime) * instance.groupScales[(int)group];
        }

        public static float GetTimeScale(TimeGroup group = TimeGroup.game) {
            return instance.groupScales[(int)group];
        }

        public static void SetTimeScale(float scale, TimeGroup group = TimeGroup.game) {
            instance.groupScales[(int)group] = scale;
        }
    }
}
