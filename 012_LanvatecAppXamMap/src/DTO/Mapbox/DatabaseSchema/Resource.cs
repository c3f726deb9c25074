namespace Lanvatec.AppXam.Map.DTO.Mapbox.DatabaseSchema
{
    // A row of the "resources" table of the Mapbox offline database (column "data").
    public class Resource<T>
    {
        public T Data { get; set; }
    }
}
