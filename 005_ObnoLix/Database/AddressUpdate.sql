UPDATE Address SET LocationID = @LocationID, Country = @Country, City = @City, State = @State, Street = @Street,
    Number = @Number, PoBox = @PoBox, ZipCode = @ZipCode
WHERE AddressID = @AddressID;
