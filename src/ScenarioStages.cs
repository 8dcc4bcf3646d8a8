using Beldero.Utils;
using UnityEngine;

/// <summary>
/// The stages of a drawing item's scenario. Stage_Draw steps through the item's drawings (Sequence
/// of SequenceCount, from the zones in the scene) once the game has started: next once every zone of
/// the drawing is finished, and a step is a transition for the zones' fade time. When the last
/// drawing is finished the drawing stage is over (Stage.isFinshDraw) and the scenario asks the
/// choice ("[choose]"). Stage_End's event is broadcast when a scenario ends.
/// </summary>
public static class ScenarioStages
{
    public static class Stage
    {
        public static bool isFinshDraw;
    }

    public static class Stage_End
    {
        public const string EventName = "ScenarioStages.Stage_End";
    }

    public static class Stage_Draw
    {
        public static bool IsGamestart;
        public static bool trigger_random_color;
        public static int Sequence;

        static float _transitionEnd;

        public static bool IsTransitionaryState
        {
            get { return Time.time < _transitionEnd; }
        }

        public static bool PrevIsPossible
        {
            get { return IsGamestart && Sequence > 0; }
        }

        public static bool NextIsPossible
        {
            get { return IsGamestart && Sequence + 1 < SequenceCount && IsFinished(Sequence); }
        }

        public static int SequenceCount
        {
            get
            {
                int count = 0;
                foreach (ContourDrawable zone in SceneObjects.Components<ContourDrawable>(false))
                {
                    count = Mathf.Max(count, zone.Sequence + 1);
                }
                return count;
            }
        }

        static bool IsFinished(int sequence)
        {
            return SceneObjects.Components<ContourDrawable>(false).TrueForAll(zone => zone.Sequence != sequence || !zone.IsLiving);
        }

        /// <summary>
        /// A zone was finished: after the last drawing the drawing stage is over.
        /// </summary>
        public static void OnZoneFinished()
        {
            if (IsGamestart && Sequence + 1 >= SequenceCount && IsFinished(Sequence))
            {
                Stage.isFinshDraw = true;
                ScenarioPlayer.SetVar("[choose]", "1", true);
            }
        }

        public static void PrevSequence()
        {
            if (PrevIsPossible)
            {
                GoTo(Sequence - 1);
            }
        }

        public static void NextSequence()
        {
            if (NextIsPossible)
            {
                GoTo(Sequence + 1);
            }
        }

        /// <summary>
        /// A new level: back to the first drawing, game not started.
        /// </summary>
        public static void OnLevelWasLoaded()
        {
            IsGamestart = false;
            trigger_random_color = false;
            Sequence = 0;
            _transitionEnd = 0f;
        }

        static void GoTo(int sequence)
        {
            Sequence = sequence;
            foreach (ContourDrawable zone in SceneObjects.Components<ContourDrawable>(false))
            {
                zone.enabled = zone.Sequence == sequence;
            }
            ContourAnalyzisSettings settings = MonoBehaviourSingleton<ContourAnalyzisSettings>.Instance;
            _transitionEnd = Time.time + (settings != null ? settings.ZoneFadeDuration : 0f);
        }
    }
}
