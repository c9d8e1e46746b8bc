/*
 * Wires the administration module into a host in two phases: AddAdministrationModule runs while
 * services are being registered, and UseAdministrationModule runs once a service provider exists.
 * Registration starts with a licence check, then binds the Administration settings, registers the
 * MediatR handlers, the scoped database context, repositories and accessors, application services,
 * mapping profiles, the base module and the FluentValidation validators from this assembly.
 * Seeding needs a built provider, so it must run after registration has been applied.
 */
using SeldeLia.DevKit.Administration.Infrastructure;
using SeldeLia.DevKit.Administration.Domain.Permissions;
using SeldeLia.DevKit.Administration.Domain.Roles;
using SeldeLia.DevKit.Administration.Services.Permissions;
using SeldeLia.DevKit.Administration.Services.Roles;
using SeldeLia.DevKit.Application.Extensions;
using SeldeLia.DevKit.Contracts.Services;
using SeldeLia.DevKit.Infrastructure.Mapping;
using SeldeLia.DevKit.Infrastructure.Services.LicenseValidator;
using FluentValidation;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace SeldeLia.DevKit.Administration;

public static class Startup
{
    public static void AddAdministrationModule(this IServiceCollection services,
        IConfiguration configuration)
    {


        // When the check fails, the method returns before any registration, so none of the
        // module's settings, handlers, services or validators are in the container.
        if (!LicenseValidatorService.ValidateLicense(services, 0, "Administration"))
            return;

        AddAdministrationSettings(services, configuration);
        services.RegisterHandlers(typeof(Startup));
        services.AddMongoDbContext();
        services.AddDomainServices();
        
        services.AddApplicationServices();
        services.AddMappingProfileFromAssemblyContaining<MappingProfile>();
        
        
        services.RegisterBaseModule(typeof(Startup).Assembly);
        
        services.AddValidatorsFromAssembly(typeof(Startup).Assembly, ServiceLifetime.Scoped);

    }


    public static void UseAdministrationModule(this IServiceProvider serviceProvider)
    {
        AdministrationDbSeeder.SeedAdministrationData(serviceProvider);
    }

    private static void AddMongoDbContext(this IServiceCollection services)
    {
        services.AddScoped<AdministrationDbContext>();
    }

    public static void AddDomainServices(this IServiceCollection services)
    {
        services.AddScoped<IRoleRepository, RoleRepository>();
        services.AddScoped<IPermissionRepository, PermissionRepository>();
        services.AddScoped<IRoleAccessorService, RoleAccessorService>();
        services.AddScoped<IPermissionAccessorService, PermissionAccessorService>();
      
    }

    public static void AddApplicationServices(this IServiceCollection services)
    {
        services.AddScoped<IRoleService, RoleService>();
        services.AddScoped<IPermissionService, PermissionService>();
   
    }
    
    private static void AddAdministrationSettings(this IServiceCollection services,
        IConfiguration configuration)
    {
        // Get returns null when the section is absent, and the code turns that into an exception
        // at startup instead of a missing dependency later; the one bound instance is shared by
        // every consumer, including the role update handler that reads its AdminRole.
        var adminConfig = configuration.GetSection("Administration")
            .Get<AdministrationSettings>() ?? throw new Exception(
            "The 'Administration' settings section is missing or incorrectly configured in 'appsettings.json'. " +
            "Please ensure it is defined and contains the required configuration.");

        services.AddSingleton(adminConfig);
    }

}
