// Stand-in for the SeldeLia.DevKit framework's shared messages (no registry serves it), backed by CoreResource.resx.
using System.Resources;

namespace SeldeLia.DevKit.Core.Resources;

public class CoreResource
{
    private static ResourceManager? _resourceManager;

    public static ResourceManager ResourceManager =>
        _resourceManager ??= new ResourceManager(typeof(CoreResource).FullName!, typeof(CoreResource).Assembly);

    public static string Required => ResourceManager.GetString(nameof(Required))!;
    public static string ALready_Exists => ResourceManager.GetString(nameof(ALready_Exists))!;
    public static string Record_Not_Found => ResourceManager.GetString(nameof(Record_Not_Found))!;
    public static string SystemNameMustContainOnlyAlphanumericAndUnderscore =>
        ResourceManager.GetString(nameof(SystemNameMustContainOnlyAlphanumericAndUnderscore))!;
}
