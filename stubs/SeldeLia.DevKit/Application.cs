// Stand-in for the SeldeLia.DevKit framework's Application part (no registry serves it): commands, queries,
// the request dispatcher over MediatR and the registrations every module makes, as the Administration module calls them.
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using AutoMapper;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using SeldeLia.DevKit.Application.Commands;
using SeldeLia.DevKit.Application.Queries;
using SeldeLia.DevKit.Application.Services;
using SeldeLia.DevKit.Core.Exceptions;
using SeldeLia.DevKit.Core.Helpers;
using SeldeLia.DevKit.Domain.Events;
using SeldeLia.DevKit.Domain.Exceptions;

namespace SeldeLia.DevKit.Application.Commands
{
    public abstract class BaseCommand : IRequest<CommandResult>
    {
    }

    public abstract class BaseCommandHandler
    {
        private readonly IRequestDispatcher _requestDispatcher;

        protected BaseCommandHandler(IRequestDispatcher requestDispatcher, ILogger logger) => _requestDispatcher = requestDispatcher;

        protected async Task PublishDomainEventsAsync(IEnumerable<IDomainEvent> domainEvents)
        {
            foreach (var domainEvent in domainEvents)
                await _requestDispatcher.PublishEvent(domainEvent);
        }
    }
}

namespace SeldeLia.DevKit.Application.Queries
{
    public abstract class BaseQuery<T> : IRequest<T>
    {
        protected BaseQuery(QueryOptions? options = null)
        {
        }
    }

    public abstract class BaseQueryHandler
    {
        protected readonly IMapper _mapper;

        protected BaseQueryHandler(IMapper mapper, ILogger logger) => _mapper = mapper;
    }
}

namespace SeldeLia.DevKit.Application.Exceptions
{
    /// <summary>An application-level failure, such as a missing record; its message is the localized text of the key.</summary>
    public class ApplicationException(string message, Type resourceType, List<MessagePlaceholder>? messagePlaceholder = null)
        : Exception(MessagePlaceholder.Localize(message, resourceType, messagePlaceholder));
}

namespace SeldeLia.DevKit.Application.Services
{
    public interface IRequestDispatcher
    {
        Task<Result<CommandResult>> SendCommand(BaseCommand command);
        Task<Result<T>> SendQuery<T>(BaseQuery<T> query);
        Task PublishEvent(IDomainEvent domainEvent);
    }

    public abstract class ApplicationService(IRequestDispatcher requestDispatcher)
    {
        protected readonly IRequestDispatcher _requestDispatcher = requestDispatcher;
    }

    /// <summary>Validates a request's DataAnnotations, sends it through MediatR, and turns domain and
    /// application exceptions into a failed result with their localized message.</summary>
    internal class RequestDispatcher(IMediator mediator, ILogger<RequestDispatcher> logger) : IRequestDispatcher
    {
        public Task<Result<CommandResult>> SendCommand(BaseCommand command) => Send(command);

        public Task<Result<T>> SendQuery<T>(BaseQuery<T> query) => Send(query);

        public Task PublishEvent(IDomainEvent domainEvent) => mediator.Publish(domainEvent);

        private async Task<Result<T>> Send<T>(IRequest<T> request)
        {
            var name = request.GetType().Name;
            var errors = new List<ValidationResult>();
            if (!Validator.TryValidateObject(request, new ValidationContext(request), errors, true))
                return Result<T>.Failure(string.Join(" ", errors.Select(e => e.ErrorMessage)));
            try
            {
                var value = await mediator.Send(request);
                if (request.GetType().IsDefined(typeof(DoNotLogQueryResultAttribute)))
                    logger.LogDebug("{Request} done", name);
                else
                    logger.LogDebug("{Request} done: {Value}", name, value);
                return Result<T>.Success(value);
            }
            catch (Exception e) when (e is DomainException or Exceptions.ApplicationException)
            {
                logger.LogInformation("{Request} failed: {Message}", name, e.Message);
                return Result<T>.Failure(e.Message);
            }
        }
    }
}

namespace SeldeLia.DevKit.Application.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>Registers the MediatR handlers of the assembly that holds the given type.</summary>
        public static IServiceCollection RegisterHandlers(this IServiceCollection services, Type type) =>
            services.AddMediatR(config => config.RegisterServicesFromAssembly(type.Assembly));

        /// <summary>Registers what every module needs from the base, once however many modules call it.</summary>
        public static IServiceCollection RegisterBaseModule(this IServiceCollection services, Assembly assembly)
        {
            services.TryAddScoped<IRequestDispatcher, RequestDispatcher>();
            return services;
        }
    }
}
