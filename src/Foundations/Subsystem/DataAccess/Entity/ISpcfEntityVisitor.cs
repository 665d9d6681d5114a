namespace Intuit.Jalrato.Foundations.Subsystem.DataAccess.Entity
{
    /// <summary>
    /// Called back by <see cref="SpcfEntity.Visit"/> for each part of an object graph.
    /// </summary>
    public interface ISpcfEntityVisitor
    {
        /// <summary>
        /// An entity reached at the depth.
        /// </summary>
        void VisitEntity(SpcfEntity entity, int depth);

        /// <summary>
        /// A collection value reached at the depth.
        /// </summary>
        void VisitDataObject(object dataObject, int depth);

        /// <summary>
        /// A property set on the owning entity.
        /// </summary>
        void VisitProperty(SpcfEntity owningEntity, SpcfAbstractPropertyDefinition abstractPropertyDefinition, object propertyValue, int depth);

        /// <summary>
        /// A property whose value is an entity, before that entity is visited.
        /// </summary>
        void ValidateProperty(SpcfEntity owningEntity, SpcfAbstractPropertyDefinition propertyDefinition, object propertyValue);
    }
}
