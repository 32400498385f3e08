/*
 * Deletes a farm only when nothing is counted as referring to it. The handler restores the
 * aggregate, asks the bus for the farm's reference total through an ObterSomaReferenciasFazenda
 * message, and rejects the command when that total is positive. Otherwise it removes the aggregate
 * inside a unit of work. Each outcome is returned as an event message rather than thrown.
 */
using System;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Eventos;
using Solribex.Infrastructure.DependencyInversion.AutoRegistration;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoFazenda;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Fazendas {
    [ServiceRegistration(typeof(CommandHandler<DescadastrarFazenda>))]
    internal sealed class CasoUsoDescadastrarFazenda : CommandHandler<DescadastrarFazenda> {
        private readonly Bus bus;
        private readonly RepositorioFazenda repositorioFazenda;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarFazenda(Bus bus, RepositorioFazenda repositorioFazenda, UnitOfWorkFactory unitOfWorkFactory) {
            this.bus = bus;
            this.repositorioFazenda = repositorioFazenda;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(DescadastrarFazenda request, System.Threading.CancellationToken cancellationToken) {
            IdentidadeFazenda identidade = new IdentidadeFazenda(request.Identidade);
            Fazenda fazenda = await repositorioFazenda.Restaurar(identidade, cancellationToken).NoSync();
            // A missing farm ends the command before the bus is queried.
            if (fazenda == null) return Resultado.Evento(new FazendaNaoEncontrada(request.Identidade));

            SomaReferenciasFazenda referenciasFazenda = await CalcularReferenciasFazenda(identidade, cancellationToken: cancellationToken).NoSync();
            // Any total above zero blocks removal; only a total of zero or less goes on to
            // Remover.
            if (referenciasFazenda.Total > 0) return Resultado.Evento(new NaoPermitidoDescadastrarFazendaComSubordinados(identidade.Valor));
            
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken)) {
                // Begin is awaited before Remover uses the context, and Commit comes after the
                // removal inside the using block.
                await unitOfWork.Begin().NoSync();
                await repositorioFazenda.Remover(fazenda, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            return Resultado.Evento(new FazendaDescadastrada(request.Identidade));
        }

        /// <summary>
        /// Sends the raw identity value over the bus and returns the bus task directly, without
        /// awaiting it; the caller awaits the total.
        /// </summary>
        private System.Threading.Tasks.Task<SomaReferenciasFazenda> CalcularReferenciasFazenda(IdentidadeFazenda identidade, System.Threading.CancellationToken cancellationToken) {
            return bus.Send(new ObterSomaReferenciasFazenda(identidade.Valor), cancellationToken);
        }
    }
}
