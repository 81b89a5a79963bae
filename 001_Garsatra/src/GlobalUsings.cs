// LicenseManager names the program's plan manager, not System.ComponentModel.LicenseManager, in files that import both namespaces.
global using LicenseManager = global::Garsatra.Services.Managers.LicenseManager;
