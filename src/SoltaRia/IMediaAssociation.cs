namespace SoltaRia
{
    using System;
    using System.IO.Compression;
    using QuoteNetDBEntity;

    /// <summary>
    /// Read-only view of a media file linked to another entity through AssociationId, with
    /// AssociationType giving the kind of link; implementers decide how values are set.
    /// </summary>
    public interface IMediaAssociation
    {
        /// <summary>
        /// Gets the media identifier.
        /// </summary>
        Guid MediaId { get; }
        
        /// <summary>
        /// Gets the media file name.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Gets the media file summary.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the media association type.
        /// </summary>
        MediaAssociationType AssociationType { get; }
        
        /// <summary>
        /// Gets the associated entity identifier.
        /// </summary>
        Guid AssociationId { get; }
        
        /// <summary>
        /// Gets the media data.
        /// </summary>
        byte[] MediaData { get; }
    }
}
