// Namespaces the game imports but puts nothing in; declared so each using resolves.
namespace GameStateManagement { }
namespace JetpackWar { }
namespace GameManagers { }
namespace Avatar_Jetpack.Networking { }
namespace Avatar_Jetpack.Particles { }
namespace PririVo.Interactive.Serializers { }
