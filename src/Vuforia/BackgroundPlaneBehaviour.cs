/*
 * Concrete Vuforia background-plane component that adds nothing to its abstract base.
 */
namespace Vuforia
{
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
        public BackgroundPlaneBehaviour() {}
    }
}
