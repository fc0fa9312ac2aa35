DELETE FROM Address WHERE AddressID = @AddressID;
