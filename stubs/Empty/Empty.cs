// Stand-in for packages the project only imports (Spine, SimpleJSON, ProCamera2D): an empty namespace each.
namespace Spine { internal class Unused { } }
namespace SimpleJSON { internal class Unused { } }
namespace Com.LuisPedroFonseca.ProCamera2D { internal class Unused { } }
