using UnityEngine;

namespace Lean.Common
{
    public static class LeanHelper
    {
        public const string HelpUrlPrefix = "http://docs.example/Documentation/";

        public const string ComponentPathPrefix = "Lean/";

        // This helper function scales the specified dampening by the specified elapsed value
        public static float DampenFactor(float dampening, float elapsed)
        {
            // Negative dampening returns 1, a full jump with no smoothing.
            if (dampening < 0.0f)
            {
                return 1.0f;
            }
            else
            {
                // Frame-rate independent: dampening 10 and elapsed 0.1 give 1 - e^-1 ≈ 0.63.
                return 1.0f - Mathf.Exp(-dampening * elapsed);
            }
        }

        // Destroys the object if it exists and returns the default value.
        public static T Destroy<T>(T o)
            where T : Object
        {
            if (o != null)
            {
                Object.Destroy(o);
            }
            return default(T);
        }
    }
}
