// Stands in for packages of which the scripts use no member, only a `using`: DOTween
// (DG.Tweening), LINQ to GameObject (Unity.Linq), Luscious.Data and Unity's social platform
// implementation (UnityEngine.SocialPlatforms.Impl). A namespace must hold a type to exist.
namespace DG.Tweening
{
    internal class Placeholder
    {
    }
}

namespace Unity.Linq
{
    internal class Placeholder
    {
    }
}

namespace Luscious.Data
{
    internal class Placeholder
    {
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    internal class Placeholder
    {
    }
}
