INSERT INTO Location (Discriminator, Name, ParentID, Type, SequentialNum, X, Y, PictureID, NumberOfU) VALUES ('Rack', @Name, NULLIF(@ParentID, 0), @Type, @SequentialNum, @X, @Y, @PictureID, @NumberOfU);
SELECT CAST(last_insert_rowid() AS smallint) AS LocationID;
