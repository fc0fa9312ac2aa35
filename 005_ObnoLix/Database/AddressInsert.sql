INSERT INTO Address (LocationID, Country, City, State, Street, Number, PoBox, ZipCode)
    VALUES (@LocationID, @Country, @City, @State, @Street, @Number, @PoBox, @ZipCode);
SELECT CAST(last_insert_rowid() AS int) AS AddressID;
