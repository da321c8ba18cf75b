using System;

namespace SoltaRia
{
    /// <summary>
    /// A media file linked to a project, as MediaItem copies it.
    /// </summary>
    public interface IProjectMediaSource
    {
        Guid MediaLinkId { get; }

        Guid MediaId { get; }

        byte MediaType { get; }

        string DescrFileOrURL { get; }
    }
}
