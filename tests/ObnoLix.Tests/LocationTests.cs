using System.Linq;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // Location tree and addresses, floor-plan pictures, through UICommandService.
    [Collection("Database")]
    public class LocationTests
    {
        private static Location Add(UICommandService service, string name, LocationType type, int? parentId)
        {
            return service.AddLocation(new Location { Name = name, Type = (int)type, ParentID = parentId });
        }

        [Fact]
        public void LocationTreeIsBuiltMovedAndDeleted()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // The address is created together with the site, so site.Address comes back with its
            // id.
            Location site = service.AddLocation(new Location { Name = "Site", Type = (int)LocationType.Site, Address = new Address { City = "Haifa" } });
            Address address = site.Address;
            address.City = "Akko";
            // Read back in a separate context so that the check hits the stored row, not the
            // service's copy.
            service.UpdateAddress(address);
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                Assert.Equal("Akko", db.Context.Addresses.Single(a => a.AddressID == address.AddressID).City);
            }
            Location b1 = Add(service, "B1", LocationType.Building, site.LocationID);
            Location b2 = Add(service, "B2", LocationType.Building, site.LocationID);
            Location floor = Add(service, "F1", LocationType.Floor, b1.LocationID);
            // Sequence numbers count among siblings: B2 is the second building under Site, so 2.
            Assert.Equal(2, b2.SequentialNum);
            // Root locations share one series: a new top-level site takes the number after Site's.
            Assert.Equal(site.SequentialNum + 1, Add(service, "Site 2", LocationType.Site, null).SequentialNum);

            b1.Name = "Main";
            service.UpdateLocation(b1);
            // MoveLocation only reorders B2 ahead of B1 under the same parent. ReparentLocation
            // changes the floor's parent.
            service.MoveLocation(b2.LocationID, b1.LocationID);
            service.ReparentLocation(floor.LocationID, b2.LocationID);
            Assert.Equal("Main", service.GetLocation(b1.LocationID).Name);
            Assert.True(service.GetLocation(b2.LocationID).SequentialNum < service.GetLocation(b1.LocationID).SequentialNum);
            Assert.Equal(b2.LocationID, service.GetLocation(floor.LocationID).ParentID);

            Outlet outlet = new Outlet { Name = "O1", Type = (int)LocationType.Outlet, ParentID = floor.LocationID };
            outlet.Ports.Add(new OutletPort { PortNum = 1 });
            // Port ids are given on save, so the id is read from the outlet that AddLocation
            // returns.
            int outletPortId = service.AddLocation(outlet).Ports.Single().PortId;

            // Deleting B2 takes its subtree with it: the floor moved under it and that floor's
            // outlet port. Sibling B1 stays.
            service.DeleteLocation(b2.LocationID);
            // A missing location makes GetLocation throw, while a missing outlet port makes
            // GetOutletPort return null.
            Assert.Throws<System.InvalidOperationException>(() => service.GetLocation(floor.LocationID));
            Assert.Null(service.GetOutletPort(outletPortId));
            Assert.Equal("Main", service.GetLocation(b1.LocationID).Name);
        }

        [Fact]
        public void FloorPictureIsAssignedAndKeptWhileInUse()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Location floor = Add(service, "Floor", LocationType.Floor, null);
            Picture picture = new Picture { FileName = "plan.png", Description = "plan", Image = new byte[] { 1, 2, 3 } };
            using (WebEntityWrapper db = new WebEntityWrapper())
            {
                db.Context.AddToPictures(picture);
                db.Context.SaveChanges();
            }

            service.AssignPictureToLocation(floor.LocationID, picture.ID);
            // UpdatePicture changes only the file name and description. The image bytes must
            // survive it.
            service.UpdatePicture(picture.ID, "plan2.png", "second");
            Assert.Equal(new byte[] { 1, 2, 3 }, service.GetPictureByLocation(floor.LocationID).Image);
            Assert.Equal("plan2.png", service.GetPicture(picture.ID).FileName);
            Assert.True(service.GetAllPicture().Single(p => p.ID == picture.ID).IsUsed);
            // A picture still assigned to a location cannot be deleted. Deleting the floor first
            // frees it.
            Assert.Throws<System.InvalidOperationException>(() => service.DeletePicture(picture.ID));

            service.DeleteLocation(floor.LocationID);
            service.DeletePicture(picture.ID);
            Assert.Throws<System.InvalidOperationException>(() => service.GetPicture(picture.ID));
        }

        [Fact]
        public void PngPictureIsAddedAndOthersRefused()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // 137, 80, 78, 71 are the first four bytes of the PNG signature.
            int id = service.AddPicture("floor.png", "floor", new byte[] { 137, 80, 78, 71 });
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, service.GetPicture(id).Image);
            Assert.Equal("floor", service.GetPicture(id).Description);
            // A refused picture gives id 0 instead of an exception.
            Assert.Equal(0, service.AddPicture("floor.gif", "floor", new byte[] { 71, 73, 70 }));
            service.DeletePicture(id);
        }

        // Identity columns as SQL Server's IDENTITY: a deleted row's id is not handed out again.
        [Fact]
        public void DeletedLocationIdIsNotReused()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            int deleted = Add(service, "Gone", LocationType.Site, null).LocationID;
            service.DeleteLocation(deleted);
            Location next = Add(service, "Next", LocationType.Site, null);
            Assert.True(next.LocationID > deleted);
            service.DeleteLocation(next.LocationID);
        }
    }
}
