-- Deletes the location with its address and ports, and its picture when no other location shows it.
DELETE FROM Address WHERE LocationID = @OutletID;
DELETE FROM Port WHERE LocationID = @OutletID;
DELETE FROM Location WHERE LocationID = @OutletID;
DELETE FROM Picture WHERE ID = @PictureID AND NOT EXISTS (SELECT 1 FROM Location WHERE PictureID = @PictureID);
