// Stand-ins for namespaces the scripts name only in a `using`: their libraries are not part of this program.
namespace ObroRix { }
namespace TableTool { }
namespace TomatoPlugin { }
namespace DG.Tweening { }
namespace Blogic.ModelServerProto.LogicDefine { }
namespace Blogic.ModelServerProto.LogInOut.Message { }
namespace Blogic.ModelServerProto.Common.Message { }
namespace GoogleSDK.GooglePlayServices { }
