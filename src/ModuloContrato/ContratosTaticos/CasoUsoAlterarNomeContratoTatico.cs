/*
 * Changes the name of a ContratoTatico. It restores the aggregate by its micro-planning and
 * activity identity and returns a not-found event if the aggregate is absent. Otherwise it passes
 * the new name to the aggregate. When the aggregate reports no change, no event is returned and
 * nothing is written. Otherwise the aggregate is saved inside a unit of work and a name-changed
 * event with the requested name is returned.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoTatico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosTaticos
{
    internal sealed class CasoUsoAlterarNomeContratoTatico : CommandHandler<AlterarNomeContratoTatico>
    {
        private readonly RepositorioContratoTatico repositorioContratoTatico;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeContratoTatico(
            RepositorioContratoTatico repositorioContratoTatico,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioContratoTatico = repositorioContratoTatico;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            AlterarNomeContratoTatico request,
            CancellationToken cancellationToken)
        {
            var contratoTatico = await this.repositorioContratoTatico
                .Restaurar(new IdentidadeContratoTatico(
                    new IdentidadeMicroPlanejamento(request.IdentidadeMicroPlanejamento),
                    new IdentidadeAtividade(request.IdentidadeAtividade)), cancellationToken).NoSync();

            if (contratoTatico == null)
            {
                return Resultado.Evento(
                    new ContratoTaticoNaoEncontrado(
                        request.IdentidadeMicroPlanejamento,
                        request.IdentidadeAtividade));
            }

            // A null NovoNome is passed on as a null NomeEntidade instead of being wrapped, so
            // AlterarNome decides what an absent name means.
            NomeEntidade nomeEntidade = request.NovoNome == null
                ? null
                : new NomeEntidade(request.NovoNome);

            var eventos = contratoTatico.AlterarNome(nomeEntidade);

            // The aggregate signals an unchanged name through a NenhumaAlteracaoFoiRealizada
            // event; that case returns NenhumEvento and skips the write.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The save follows the in-memory change, and Commit is reached only if Salvar
            // completes without throwing.
            using (var unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioContratoTatico.Salvar(contratoTatico, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event echoes request.NovoNome as received, not the NomeEntidade built from it.
            return Resultado.Evento(new NomeContratoTaticoAlterado(request.IdentidadeMicroPlanejamento, request.IdentidadeAtividade, request.NovoNome));
        }
    }
}
