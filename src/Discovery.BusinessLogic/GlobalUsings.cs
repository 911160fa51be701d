global using Discovery.Dto.Saas;
global using Discovery.Dto.TrialVersions;
global using Privivan.Common.Paginate;
