-- The outlet keeps no description, security level or marked number of its own: those arguments are not stored.
INSERT INTO Location (Discriminator, Name, ParentID, Type, SequentialNum, X, Y, PictureID, CableType, CableColor, CableLength) VALUES ('Outlet', @Name, NULLIF(@ParentID, 0), @Type, @SequentialNum, @X, @Y, @PictureID, @CableType, @CableColor, @CableLength);
SELECT CAST(last_insert_rowid() AS int) AS LocationID;
