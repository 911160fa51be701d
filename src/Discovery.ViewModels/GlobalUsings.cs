global using Discovery.BusinessLogic.Extensions;
global using Microsoft.AspNetCore.Http;
global using ZalnoMex.Blazor.MVVM;
global using Resources = Discovery.BusinessLogic.Resources;
