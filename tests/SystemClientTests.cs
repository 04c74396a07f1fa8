/*
 * Tests the HTTP client _CALBEZA_System against the server that Stub starts in this process. It
 * covers create, read, update and delete for users and metadata, plus PIN authentication. A second
 * test points the client at a port where nothing listens and then at an HttpListener that answers
 * "busy". It checks which calls report Error and which report Exception. Each test makes its own
 * client and uses distinct user ids or metadata names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using _CALBEZA_Software;
using Xunit;

namespace Tests
{
    public class SystemClientTests
    {
        [Fact]
        public void UsersAreInsertedReadUpdatedAndDeleted()
        {
            _CALBEZA_System system = Stub.Client();
            _calbezaUser user = Stub.NewUser("5001");
            // A folder with a backslash and embedded quotes checks that the text survives the
            // round trip.
            user.AuthorSaveFolder = @"c:\Dictation ""Saved""";
            user.MetadataList = "3,4";
            int id = Stub.Insert(user);
            // Inserting leaves the caller's object unchanged.
            Assert.Equal(@"c:\Dictation ""Saved""", user.AuthorSaveFolder);

            _calbezaUser read = new _calbezaUser();
            Assert.Equal(_CALBEZA.Result.OK, system.GetUser(id, ref read));
            // The read record keeps the stored fields and brings back PriorityNormal 2,
            // PriorityHigh 8 and DescriptorType CALBEZA.
            Assert.Equal(new object[] { "user5001", "1234", @"c:\Dictation ""Saved""", "3,4", 2, 8, "CALBEZA" },
                new object[] { read.Username, read.Pin, read.AuthorSaveFolder, read.MetadataList, read.PriorityNormal, read.PriorityHigh, read.DescriptorType });
            _calbezaUser byUserId = new _calbezaUser();
            // A lookup by the user id string finds the same record as the numeric Id.
            Assert.Equal(_CALBEZA.Result.OK, system.GetUser("", "", "5001", ref byUserId));
            Assert.Equal(id, byUserId.Id);

            read.LastName = "Roe";
            // A null folder does not stop the update.
            read.TranSaveFolder = null;
            Assert.Equal(_CALBEZA.Result.OK, system.UpdateUser(read));
            Assert.Equal(_CALBEZA.Result.OK, system.GetUser(id, ref read));
            Assert.Equal("Roe", read.LastName);

            Assert.Equal(_CALBEZA.Result.OK, system.DeleteUser(id));
            List<_calbezaUser> users = new List<_calbezaUser>();
            system.GetUsers("", "", ref users);
            Assert.DoesNotContain(users, u => u.Id == id);
        }

        [Fact]
        public void UnknownRecordsAndAnAbsentServerGiveErrors()
        {
            _CALBEZA_System system = Stub.Client();
            _calbezaUser user = new _calbezaUser();
            // An unknown id gives Error and the message "Record not found!".
            Assert.Equal(_CALBEZA.Result.Error, system.GetUser(9999, ref user));
            Assert.Equal("Record not found!", system.LastErrorStr);
            Assert.Equal(_CALBEZA.Result.Error, system.GetUser("", "", "no-such-id", ref user));
            Assert.Equal(_CALBEZA.Result.Error, system.DeleteUser(9999));
            user.Id = 9999;
            Assert.Equal(_CALBEZA.Result.Error, system.UpdateUser(user));
            _calbezaMetadata metadata = new _calbezaMetadata();
            Assert.Equal(_CALBEZA.Result.Error, system.GetMetadataById(9999, ref metadata));

            // Nothing listens on port 1, so GetUsers reports Error, GetApiVersion returns "" and
            // GetMetadataById reports Exception.
            system.Server = "http://localhost:1";
            List<_calbezaUser> users = new List<_calbezaUser>();
            Assert.Equal(_CALBEZA.Result.Error, system.GetUsers("", "", ref users));
            Assert.NotEqual("OK", system.LastErrorStr);
            Assert.Equal("", system.GetApiVersion());
            Assert.Equal(_CALBEZA.Result.Exception, system.GetMetadataById(1, ref metadata));

            // a server whose replies are not JSON
            HttpListener listener = new HttpListener();
            // A free port is taken and the listener bound to it under the client's server address.
            system.Server = "http://localhost:" + LoopbackServer.FreePort();
            listener.Prefixes.Add(system.Server + "/");
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        // Every request gets the body "busy", which cannot be read as JSON.
                        context.Response.OutputStream.Write(Encoding.ASCII.GetBytes("busy"), 0, 4);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            List<_calbezaMetadata> list = new List<_calbezaMetadata>();
            user = Stub.NewUser("5003");
            // All nine calls are made while the listener is running, and each must end in
            // Exception.
            _CALBEZA.Result[] results = { system.GetUsers("", "", ref users), system.UpdateUser(user), system.InsertUser(user), system.DeleteUser(1),
                system.GetMetadata("", "", ref list), system.GetMetadataById(1, ref metadata), system.UpdateMetadata(metadata), system.InsertMetadata(metadata), system.DeleteMetadata(1) };
            // Stopping the listener makes GetContext throw, which the catch swallows to end the
            // thread.
            listener.Stop();
            Assert.All(results, result => Assert.Equal(_CALBEZA.Result.Exception, result));
        }

        [Fact]
        public void AuthenticateChecksThePinOfTheUser()
        {
            _CALBEZA_System system = Stub.Client();
            int id = Stub.Insert(Stub.NewUser("5002", "4321"));

            // A wrong PIN gives Error and leaves Valid false.
            Assert.Equal(_CALBEZA.Result.Error, system.Authenticate("", "", "5002", "", "1111"));
            Assert.False(system.Valid);
            Assert.Equal(_CALBEZA.Result.OK, system.Authenticate("", "", "5002", "", "4321"));
            Assert.True(system.Valid);
            // After a good login, the version the server reports is "1.0".
            Assert.Equal("1.0", system.GetApiVersion());
            system.DeleteUser(id);
        }

        [Fact]
        public void MetadataIsInsertedListedReadUpdatedAndDeleted()
        {
            _CALBEZA_System system = Stub.Client();
            _calbezaMetadata metadata = new _calbezaMetadata();
            // The GUID makes the name unique on the shared server, so Single finds one row.
            metadata.Name = "Dept" + System.Guid.NewGuid();
            metadata.Value = "?";
            metadata.AllowedValues = "10,20";
            // The mapped names are "prefix:field" pairs joined by |.
            metadata.MappedFieldName = "Dwx:Field1|Philips:Department";
            metadata.Mask = @"\d\d";
            Assert.Equal(_CALBEZA.Result.OK, system.InsertMetadata(metadata));
            Assert.Equal(@"\d\d", metadata.Mask);

            List<_calbezaMetadata> list = new List<_calbezaMetadata>();
            system.GetMetadata("", "", ref list);
            int id = list.Single(m => m.Name == metadata.Name).Id;
            _calbezaMetadata read = new _calbezaMetadata();
            Assert.Equal(_CALBEZA.Result.OK, system.GetMetadataById(id, ref read));
            // The comma list is split into AllowedValuesList.
            Assert.Equal(new[] { "10", "20" }, read.AllowedValuesList);
            // MappedFieldNameFor returns the field that follows the given prefix.
            Assert.Equal("Department", read.MappedFieldNameFor("Philips"));

            read.AllowedValues = "30";
            read.Mask = null;
            Assert.Equal(_CALBEZA.Result.OK, system.UpdateMetadata(read));
            list.Clear();
            // The filter text "Id=" plus the id limits the list to this record.
            system.GetMetadata("Id=" + id, "", ref list);
            Assert.Equal("30", list.Single().AllowedValues);

            Assert.Equal(_CALBEZA.Result.OK, system.DeleteMetadata(id));
            // Once deleted, the record reads back as Error.
            Assert.Equal(_CALBEZA.Result.Error, system.GetMetadataById(id, ref read));
        }
    }
}
