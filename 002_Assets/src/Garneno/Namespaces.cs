// Namespaces that the scripts import and that nothing else declares (no type of theirs is used).
namespace Garneno { }
namespace MasterOfWardrobes { }
namespace PanelCuttingPack { }
namespace Dallefen.Database { }
namespace Plottables { }
namespace PDF_Print { }
namespace USheet { }
namespace TG_Utiles { }
namespace OldModel_Cutters.Length { }
namespace OldModel_Cutters.Width { }
namespace OldModel_Cutters.Length_Width { }
namespace GarneNo.Core.Model.Solution { }
