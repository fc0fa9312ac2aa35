INSERT INTO Location (Discriminator, Name, ParentID, Type, SequentialNum, X, Y, PictureID) VALUES ('Location', @Name, NULLIF(@ParentID, 0), @Type, @SequentialNum, @X, @Y, @PictureID);
SELECT CAST(last_insert_rowid() AS int) AS LocationID;
