// Only the tests may turn trial mode off (Guide.IsTrialMode has an internal setter).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Platypus.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Platypus.Game.Tests")]
