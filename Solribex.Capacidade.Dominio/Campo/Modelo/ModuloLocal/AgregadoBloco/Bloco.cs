/*
 * Models a block as a located, named aggregate fixed to one farm: the Fazenda link is set at
 * construction and has no setter or change method.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoBloco
{
    public sealed class Bloco(IdentidadeBloco identidade, IdentidadeFazenda fazenda, NomeEntidade nome) : AgregadoLocal<IdentidadeBloco>(identidade, nome)
    {
        public IdentidadeFazenda Fazenda { get; } = fazenda;
    }

    public interface RepositorioBloco : RepositorioNomeado<Bloco, IdentidadeBloco>;
}
