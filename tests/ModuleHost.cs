// Starts the module behind the licence check: the registrations that AddAdministrationModule makes after the
// check, in its order, plus the host's part, against the in-process MongoDB stand-in with a database of its own.
using FluentValidation;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MongoStandIn;
using SeldeLia.DevKit.Administration.Infrastructure;
using SeldeLia.DevKit.Application.Extensions;
using SeldeLia.DevKit.Contracts.Services;
using SeldeLia.DevKit.Infrastructure.Database;
using SeldeLia.DevKit.Infrastructure.Mapping;

namespace SeldeLia.DevKit.Administration.Tests;

/// <summary>
/// Each test makes its own host and disposes of it. Get hands out services from one scope that
/// lives as long as the host, so scoped services such as AdministrationDbContext are shared by
/// every call a test makes.
/// </summary>
internal sealed class ModuleHost : IDisposable
{
    /// <summary>
    /// One in-process server serves every host in the test run; hosts are kept apart by database
    /// name instead.
    /// </summary>
    private static readonly MongoStandInServer Server = new();

    /// <summary>
    /// These settings are bound to AdministrationSettings below. The numbered keys bind as list
    /// entries, and AdminRole names the role whose system name RoleTests expects to be locked.
    /// </summary>
    public static readonly Dictionary<string, string?> Settings = new()
    {
        ["Administration:AdminRole"] = "Admin",
        ["Administration:Permissions:0:DisplayName"] = "View reports",
        ["Administration:Permissions:0:SystemName"] = "Reports_View",
        ["Administration:Permissions:0:GroupName"] = "Reports",
        ["Administration:Permissions:1:DisplayName"] = "Export reports",
        ["Administration:Permissions:1:SystemName"] = "Reports_Export",
        ["Administration:Permissions:1:GroupName"] = "Reports",
    };

    private readonly ServiceProvider _provider;
    private readonly IServiceScope _scope;

    /// <summary>
    /// Maps each operator name to the system names of its roles, for the stub user accessor; null
    /// gives no operators, so every role counts zero.
    /// </summary>
    public ModuleHost(Dictionary<string, string[]>? operatorRoles = null)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(Settings).Build();
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSingleton(new MongoDbSettings
        {
            ConnectionString = $"mongodb://127.0.0.1:{Server.Port}",
            DatabaseName = "Administration" + Guid.NewGuid().ToString("N")
        });
        services.AddSingleton<IUserAccessorService>(new UserAccessorService(operatorRoles ?? []));
        // Events is already set here, because property initializers run before the constructor
        // body; the recorders append to this same list.
        services.AddSingleton(Events);
        // Registered as an open generic, so MediatR builds a recorder for whatever notification
        // type is published.
        services.AddTransient(typeof(INotificationHandler<>), typeof(EventRecorder<>));

        services.AddSingleton(configuration.GetSection("Administration").Get<AdministrationSettings>()!);
        services.RegisterHandlers(typeof(Startup));
        services.AddScoped<AdministrationDbContext>();
        services.AddDomainServices();
        services.AddApplicationServices();
        services.AddMappingProfileFromAssemblyContaining<MappingProfile>();
        services.RegisterBaseModule(typeof(Startup).Assembly);
        services.AddValidatorsFromAssembly(typeof(Startup).Assembly, ServiceLifetime.Scoped);

        _provider = services.BuildServiceProvider();
        _scope = _provider.CreateScope();
    }

    public IServiceProvider Provider => _provider;

    public List<INotification> Events { get; } = [];

    public T Get<T>() where T : notnull => _scope.ServiceProvider.GetRequiredService<T>();

    public void Dispose()
    {
        // The scope is disposed first, then the provider that created it.
        _scope.Dispose();
        _provider.Dispose();
    }

    private sealed class EventRecorder<T>(List<INotification> events) : INotificationHandler<T> where T : INotification
    {
        public Task Handle(T notification, CancellationToken cancellationToken)
        {
            events.Add(notification);
            return Task.CompletedTask;
        }
    }
}
