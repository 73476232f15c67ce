// Stand-in for plug-in namespaces the game only imports with `using` and never calls (DOTween, Spine, Spine.Unity,
// frame8, PureMVCFE): a namespace exists only when it declares a type, so each holds one unused internal type.
namespace DG.Tweening
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Spine
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Spine.Unity
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace frame8.Logic.Misc.Other.Extensions
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace PureMVCFE.Common
{
    internal static class NamespacePlaceholder
    {
    }
}
