-- The panels @IDs left their scanner: their ports and patch cords are no longer seen connected.
CREATE TEMP TABLE IDs (Id int);
UPDATE PortConnection SET IsConnected = 0 WHERE Discriminator = 'PatchCord'
    AND (Port1ID IN (SELECT PortId FROM Port WHERE RackEquipmentID IN (SELECT Id FROM IDs))
        OR Port2ID IN (SELECT PortId FROM Port WHERE RackEquipmentID IN (SELECT Id FROM IDs)));
UPDATE Port SET IsConnected = 0 WHERE RackEquipmentID IN (SELECT Id FROM IDs);
