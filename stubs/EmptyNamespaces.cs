// Stand-in for the game server's namespaces that the main window names in its usings but takes
// nothing from. Each is declared empty so those using lines compile.
namespace Eco.Core { }
namespace Eco.Core.IoC { }
namespace Eco.Core.Utils { }
namespace Eco.Core.Utils.Async { }
namespace Eco.Core.Utils.Logging { }
namespace Eco.Gameplay.Economy { }
namespace Eco.Gameplay.Economy.ServerAuctionApi { }
namespace Eco.Gameplay.Players { }
namespace Eco.Gameplay.Systems.TextLinks { }
namespace Eco.Gameplay.Utils { }
namespace Eco.ModKit { }
namespace Eco.Plugins { }
namespace Eco.Server.PlayerManagement { }
namespace Eco.Server.Web { }
namespace Eco.Server.Web.Endpoints { }
namespace Eco.Server.WorldSettings { }
namespace Eco.Server.WorldUnloader { }
namespace Eco.Server.ServerRPC { }
namespace Eco.Services { }
namespace Eco.Shared.Compression { }
namespace Eco.Shared.IoC { }
namespace Eco.Shared.Math { }
namespace Eco.Shared.Services { }
namespace Eco.Stats { }
namespace SteamGameServer { }
