-- Descriptors of the multiplayer game (SAudio.Get(id, "Multi")): the same sounds as the solo game.

local function Sound(clip)
	local s = Create("CSound")
	s.m_clipName = clip
	return s
end

jump = Sound("jump")
fall = Sound("fall")
fall_water = Sound("fall_water")
hurt = Sound("hurt")
jetpack = Sound("jetpack")
miniaturizor = Sound("miniaturizor")
potions = Sound("potions")
teleport = Sound("teleport")
rain = Sound("rain")
waterfall = Sound("waterfall")
lava = Sound("lava")
fireForest = Sound("fireForest")
ceilingTurret = Sound("ceilingTurret")
rocketHit = Sound("rocketHit")
fireImpact = Sound("fireImpact")
droneFire = Sound("droneFire")
monsterHit = Sound("monsterHit")
monsterFire = Sound("monsterFire")
balrog = Sound("balrog")
balrogFire = Sound("balrogFire")
bossCrab = Sound("bossCrab")
bossCrabScream = Sound("bossCrabScream")
bossDweller = Sound("bossDweller")
