// using だけされている名前空間
namespace DeepleProtocol { }
namespace DeepleData { }
namespace DeepleAI { }
namespace NorlevanCommonModules { }
