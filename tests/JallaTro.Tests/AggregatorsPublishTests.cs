using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.AppXam.Aggregators.PublishTypes.Register;
using Xunit;

namespace JallaTro.Tests
{
    public class AggregatorsPublishTests
    {
        [Aggregator("burja", serializeAsFeatureCollection: false, writeChanges: false, deserializeFromMemoryStream: true, DeserializeType = typeof(string))]
        private class FormA { }

        [Aggregator(dataType: "porocilo", isCached: true, dbSave: false, report: true, DeserializeType = typeof(int))]
        private class FormB { }

        // The aggregator requests each registered type by the content name its attribute gives, in either form the app uses.
        [Fact]
        public void RegisterTypeTakesContentNameFromEitherAttributeForm()
        {
            var a = new RegisterType(typeof(FormA));
            var b = new RegisterType(typeof(FormB));
            Assert.Equal(("burja", typeof(string)), (a.ContentName, a.DeserializeType));
            Assert.Equal(("porocilo", typeof(int)), (b.ContentName, b.DeserializeType));
        }
    }
}
